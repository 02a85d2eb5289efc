/*
 * Picks the Image sprite from mysprites by the saved Langage preference (0 if unset); a bad index
 * or missing array is swallowed and the sprite is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangagePic : MonoBehaviour {
    Image myimage;
    public Sprite[] mysprites;
    // Use this for initialization
	void Start () {
        myimage = transform.GetComponent<Image>();
        int index = PlayerPrefs.GetInt("Langage");
        try
        {
            myimage.sprite = mysprites[index];
        }
        catch { }
    }
}
