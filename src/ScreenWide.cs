using UnityEngine;

/// <summary>
/// The screen as the web views' margins use it: a rect in fractions of the screen (rects is the
/// whole screen, 1 by 1) times GetScreenWide() gives pixels.
/// </summary>
public static class ScreenWide
{
    public static Vector2 rects = new Vector2(1, 1);

    public static Vector2 GetScreenWide()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
