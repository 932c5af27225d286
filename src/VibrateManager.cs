/*
 * Keeps a vibration on/off setting in PlayerPrefs, where the presence of the VibrateOff key means
 * off.
 */
using UnityEngine;

public static class VibrateManager
{
    static bool _VibrateOff;

    public static bool is_vibrate_on => !_VibrateOff;

    static VibrateManager()
    {
        // Read once, on the class's first use, and only the key's presence counts, not its stored
        // value.
        _VibrateOff = PlayerPrefs.HasKey("VibrateOff");
    }

    public static void Vibrate()
    {
   
    }

    public static void DoEnabledVibrate(bool enabled)
    {
        _VibrateOff = !enabled;
        if (_VibrateOff)
        {
            PlayerPrefs.SetInt("VibrateOff", 1);
        }
        else
        {
            PlayerPrefs.DeleteKey("VibrateOff");
        }
    }
}
