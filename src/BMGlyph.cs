using System.Collections.Generic;

/// <summary>
/// Basic structure for the information about each character.
/// </summary>

[System.Serializable]
public class BMGlyph
{
	public int index;       // Unicode of the character
	public int x;           // Left coordinate of the glyph in the texture
	public int y;           // Top coordinate of the glyph in the texture
	public int width;       // Width of the glyph in the texture
	public int height;      // Height of the glyph in the texture
	public int offsetX;     // Left padding when rendering the glyph
	public int offsetY;     // Top padding when rendering the glyph
	public int advance;     // How much to advance after rendering this glyph
	public int channel;     // Texture channel to use for this glyph. 15 = all.
	public List<int> kerning;   // Amount to shift based on a previous glyph's ID

	/// <summary>
	/// Retrieve the amount of kerning specified for the given character (previous character).
	/// </summary>

	public int GetKerning (int previousChar)
	{
		// Character 0 means there is no previous character, so it never has kerning.
		if (kerning != null && previousChar != 0)
		{
			// The kerning list holds pairs: an even index is the previous character, the next
			// index is its shift.
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar) return kerning[i + 1];
			}
		}
		return 0;
	}

	/// <summary>
	/// Set the kerning value this glyph should have when it comes right after the specified character.
	/// </summary>

	public void SetKerning (int previousChar, int amount)
	{
		if (kerning == null) kerning = new List<int>();
		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}
		// No pair exists for this character yet, so append one; this keeps the list length even.
		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	/// <summary>
	/// Trim the glyph by the specified padding within the atlas.
	/// </summary>

	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// Right and bottom edges are taken first so the later clamps use the original extent. With
		// x=2, width=10, xMin=4 and xMax=9, x becomes 4 and width 8, then x1=12 trims width to 5.
		int x1 = x + width;
		int y1 = y + height;

		if (x < xMin)
		{
			int amount = xMin - x;
			x += amount;
			width -= amount;
			// The offset grows by the trimmed amount so the remaining pixels still render in the
			// same place.
			offsetX += amount;
		}

		if (y < yMin)
		{
			int amount = yMin - y;
			y += amount;
			height -= amount;
			offsetY += amount;
		}

		if (x1 > xMax) width -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}
