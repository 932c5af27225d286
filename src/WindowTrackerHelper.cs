/*
 * Searches the scene for WindowTracker components to list open windows, detect any open window, or
 * check for a named one.
 */
using System;
using UnityEngine;

public static class WindowTrackerHelper
{
    public static (string name, GameObject go)[] GetWindowOpening()
    {
        return Array.ConvertAll(UnityEngine.Object.FindObjectsByType<WindowTracker>(FindObjectsSortMode.None), x => (x.name, x.gameObject));
    }

    public static bool IsHaveWindow()
    {
        return UnityEngine.Object.FindObjectsByType<WindowTracker>(FindObjectsSortMode.None).Length > 0;
    }

    public static (bool open, bool otherOpen) IsOpening(string name)
    {
        WindowTracker[] windows = UnityEngine.Object.FindObjectsByType<WindowTracker>(FindObjectsSortMode.None);
        // open needs an exact name match, and otherOpen is true whenever any tracker exists,
        // including the named one.
        return (Array.Exists(windows, (x) => x.name == name), windows.Length > 0);
    }
}
