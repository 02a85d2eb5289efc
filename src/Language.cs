using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the current language: one pack per name, the text table, the font and the listeners to
/// refresh.
/// </summary>
public class Language
{
    public static Language La;


    public delegate void RefreshLanguage();
    public event RefreshLanguage listenHand;


    Dictionary<string, string> languageDic = new Dictionary<string,string>();

    Dictionary<string, AssetBundle> assetsDic = new Dictionary<string, AssetBundle>();

    public Font fonts;


    public string nowassetName = "";

    public static void Init(string str)
    {
        if (La == null)
        {
            La = new Language();
        }

        La.ChangeLanguage(str);
    }

    public void RefreshNow()
    {
        if (listenHand != null)
        {
            listenHand();
        }
    }

    public string GetLanguage(string key)
    {
        if (languageDic.ContainsKey(key))
        {
            return languageDic[key];
        }
        else
        {
            // A missing key yields an empty string, so the text is blanked rather than kept.
            return "";
        }
    }

    public Sprite GetSprite(string key)
    {
        if (assetsDic.ContainsKey(nowassetName))
        {
            return assetsDic[nowassetName].LoadAsset(key, typeof(Sprite)) as Sprite;
        }
       
        return null;
    }

    public void SetLanguage(AssetBundle nowAsset, string assetName)
    {
        // Each pack is cached under the name it was loaded for. The first pack stored under a name
        // is kept; a later pack for the same name is not cached. A pack that is no longer the
        // chosen language is only cached.
        if (!assetsDic.ContainsKey(assetName))
        {
            assetsDic.Add(assetName, nowAsset);
        }
        if (assetName != nowassetName)
        {
            return;
        }


        fonts = nowAsset.LoadAsset("font", typeof(Font)) as Font;

        languageDic.Clear();
        TextAsset ta = nowAsset.LoadAsset("Language", typeof(TextAsset)) as TextAsset;
        // The first row is a header and skipped; each other row is "key,value", so a value holding
        // a comma is cut at it, a row without a comma is skipped and a later duplicate key wins.
        string[] rows = ta.text.Trim().Split("\n"[0]);
        for (int i = 1; i < rows.Length; i++)
        {
            string[] cells = rows[i].TrimEnd('\r').Split(',');
            if (cells.Length < 2)
            {
                continue;
            }
            languageDic[cells[0]] = cells[1];
        }
        RefreshNow();
    }

    public void ChangeLanguage(string assetName)
    {
        nowassetName = assetName;
        if (assetsDic.ContainsKey(assetName))
        {
            SetLanguage(assetsDic[assetName], assetName);
        }
        else
        {
            // With no cached pack, the name is handed to LanguageManager, which loads it and calls
            // SetLanguage.
            LanguageManager.downAsset = assetName;
        }
    }


}
