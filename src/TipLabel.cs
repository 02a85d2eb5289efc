/*
 * Sizes a background image to fit TextLable's text once, at Start. The width is the summed glyph
 * advances plus 50 and the height is 60, so ten glyphs advancing 20 each give 250 by 60.
 */
using UnityEngine;
using UnityEngine.UI;
public class TipLabel : MonoBehaviour {
    public Text TextLable;
    public RectTransform image;
    int TextWide;
    public float wide = 25.0f;
 

    // Use this for initialization
    void Start () {
        TextWide = CalculateLengthOfText(TextLable.text);
        image.sizeDelta = new Vector2(TextWide + 50, 60);
    }

    // Update is called once per frame
    void Update () {
	
	}

    private int CalculateLengthOfText(string message)
    {
        int totalLength = 0;


        Font myFont = TextLable.font;
        // Glyphs must be requested into the font texture at this size and style before
        // GetCharacterInfo can return their advances.
        myFont.RequestCharactersInTexture(message, TextLable.fontSize, TextLable.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();

      
        char[] arr = message.ToCharArray();

       
        foreach (char c in arr)
        {
            myFont.GetCharacterInfo(c, out characterInfo, TextLable.fontSize);

            totalLength += characterInfo.advance;
        }

        return totalLength;
    }
}
