/*
 * Loads language packs as asset bundles on demand. Language.ChangeLanguage puts a name it has not
 * cached into the static downAsset, and Update picks it up, starting one download at a time. The
 * finished bundle goes to Language.SetLanguage, which caches it and applies it only if it is still
 * the chosen language. isLoading blocks new downloads until the coroutine ends, whether it
 * succeeds or fails.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LanguageManager : MonoBehaviour
{
    public enum SelectLangage
    {
        chinese,
        english, 
    }

    string AssetsPath = string.Empty;

    public SelectLangage langagetype = SelectLangage.chinese;

    /// <summary>  
    /// 说明此脚本是否被加载过  
    /// </summary>  
    private bool isLoading=false;

	void Awake () {
     
        if (Language.La == null)
        {
            Language.Init(langagetype.ToString());
        }
        // The bundle file name is "language" followed by the pack name, e.g. "languageenglish" for
        // english.
        AssetsPath = "jar:file://" + Application.dataPath + "!/assets/";
	}

    public static string downAsset = string.Empty;

    void Update()
    {
        // A request made while a download runs waits in downAsset for a later frame; a newer
        // request overwrites one still waiting.
        if (downAsset != string.Empty && !isLoading)
        {
            isLoading = true;
            StartCoroutine(LoadAssets(AssetsPath + "language"+downAsset, downAsset));
            downAsset = string.Empty;
        }
    }

    IEnumerator LoadAssets(string url, string assetName)
    {
        string newUrl;
        string hostname;
        // newUrl and hostname come from UnityToLua, and the host name is then placed in the
        // request's Host header.
        UnityToLua.GetIpByHTTPDNSAsync(url, out newUrl, out hostname);

        WWWForm formData = new WWWForm();
        formData.AddField("Host", hostname);
        Dictionary<string, string> headers = formData.headers;
        //将请求头中的Host字段替换为域名
        headers["Host"] = hostname;

        WWW languageAsset = new WWW(newUrl, formData.data, headers);

        yield return languageAsset;
        if (!string.IsNullOrEmpty(languageAsset.error))
        {
            // On error the pack is not cached, so choosing that language again starts a new
            // download.
            languageAsset.Dispose();
            isLoading = false;
            yield break;
        }
        if (languageAsset.isDone)
        {
            // A pack that cannot be read is logged, and the next pack still loads.
            try
            {
                Language.La.SetLanguage(languageAsset.assetBundle, assetName);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        languageAsset.Dispose();

        isLoading = false;
    }
}
