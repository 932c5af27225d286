using UnityEngine;
using System.Reflection;

/// <summary>
/// Resolution helpers kept as no-op entry points in this build.
/// </summary>
public static class GameViewSizeSetter
{
    private const BindingFlags BindingFlagsAll = BindingFlags.Public
                                                 | BindingFlags.NonPublic
                                                 | BindingFlags.Instance
                                                 | BindingFlags.Static
                                                 | BindingFlags.FlattenHierarchy;

    /// <summary>
    /// Always returns false and changes nothing, whatever the arguments.
    /// </summary>
    public static bool AddAndSetResolution(string name, int width, int height, bool bFreeAspect)
    {
        return false;
    }

    public static void RemoveResolution(string name)
    {
    }
}
