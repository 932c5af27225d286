/*
 * Resolves a bundle entry point name, where a value stored in PlayerPrefs under the override key
 * wins over the build default. GetEntryPoint reads that key on every call, so SetEntryPoint and
 * ResetEntryPoint take effect on the next lookup with no other state kept.
 */
using UnityEngine;

public class EntryPoint
{
    private readonly string DefaultEntryPoint;
    private readonly string OverrideBundleEntryPoint;
    private readonly string BundleEntryPointPrefix;
    private readonly string BundleEntryPointLatest;
    private readonly bool IsRelease;

    public EntryPoint(string defaultEntryPoint, string overrideBundleEntryPoint, string bundleEntryPointPrefix, string bundleEntryPointLatest, bool isRelease = true)
    {
        DefaultEntryPoint = defaultEntryPoint;
        OverrideBundleEntryPoint = overrideBundleEntryPoint;
        BundleEntryPointPrefix = bundleEntryPointPrefix;
        BundleEntryPointLatest = bundleEntryPointLatest;
        IsRelease = isRelease;
    }

    /// <summary>
    /// Precedence is the stored override first, then the fixed name "alpha" in a non-release build,
    /// then DefaultEntryPoint.
    /// </summary>
    public string GetEntryPoint()
    {
        if (PlayerPrefs.HasKey(OverrideBundleEntryPoint))
        {
            return PlayerPrefs.GetString(OverrideBundleEntryPoint);
        }

        if (!IsRelease)
        {
            return "alpha";
        }

        return DefaultEntryPoint;
    }

    public bool IsOverrideEntryPoint => PlayerPrefs.HasKey(OverrideBundleEntryPoint);

    public void ResetEntryPoint()
    {
        PlayerPrefs.DeleteKey(OverrideBundleEntryPoint);
    }

    public void SetEntryPoint(string value)
    {
        PlayerPrefs.SetString(OverrideBundleEntryPoint, value);
    }
    
    /// <summary>
    /// Maps a number to an override: a negative number clears it, 0 stores BundleEntryPointLatest,
    /// and 3 with prefix "entrypoint-" stores "entrypoint-3".
    /// </summary>
    public void SetEntryPoint(int value)
    {
        if (value < 0)
        {
            ResetEntryPoint();
            return;
        }
        
        if (value == 0)
        {
            SetEntryPoint(BundleEntryPointLatest);
            return;
        }
        
        SetEntryPoint(BundleEntryPointPrefix + value);
    }
}
