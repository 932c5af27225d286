/*
 * Returns the screen's safe area in pixels, as Unity reports it.
 */
using UnityEngine;

public static class SafeArea
{
    public static Rect GetSafeArea()
    {
        return Screen.safeArea;
    }
}
