/*
 * Binds one UI Text and/or Image on the same object to a key in the shared Language. On Start it
 * subscribes to the language refresh event and applies the current font, text and sprite, then
 * reapplies them each time a pack is applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
    Text myText;
    Image myImage;

    public string key = "";

    public bool CFont=false;
    public bool CText=false;
    public bool CImage=false;
    

	// Use this for initialization
	void Start ()
	{
        try
        {
            myText = transform.GetComponent<Text>();
        }
        catch
        {
        }
        try
        {
            myImage = transform.GetComponent<Image>();
        }
        catch
        {
        }
        // If no Language exists yet, one is created with the "chinese" pack so the first refresh
        // below has an instance to read.
        if (Language.La == null)
        {
            Language.Init("chinese");
        }
        Language.La.listenHand += RefreshThis;
        RefreshThis();
	}
	
    void OnDestroy()
    {
        Language.La.listenHand -= RefreshThis;
    }

	void RefreshThis ()
    {
        if (Language.La == null)
        {
            return;
        }

        if (myText != null && Language.La.fonts != null && CFont)
        {
            myText.font = Language.La.fonts;
        }
        // An unknown key sets the text to an empty string, since GetLanguage returns "" for keys
        // it lacks.
        if (myText != null && CText && key != string.Empty)
        {
            myText.text = Language.La.GetLanguage(key);
        }

        if (myImage != null && CImage && key != string.Empty)
        {
            Sprite sp = Language.La.GetSprite(key);
            // A missing sprite leaves the current image in place.
            if (sp != null)
            {
                myImage.sprite = sp;
            }
        }

	}
}
