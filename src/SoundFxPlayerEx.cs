/*
 * Front end for effects: maps button types and channel enums to sound names and mixer group paths,
 * loads clips through SoundCache with a 0.15 s timeout, and passes them to SoundFxPlayer.
 */
using UnityEngine;

public class SoundFxPlayerEx
{
    private const string MixerChannelButton = "Button";
    /// <summary>
    /// ToString turns these member names into mixer group paths, so renaming a member changes which
    /// group is found.
    /// </summary>
    public enum MixerChannel
    {
        Novel,
        Chat,
        CafeCat,
        CafeFx
    }
    public enum ButtonSoundType
    {
        Positive = 0,
        Negative,
        Close,
        Back,
        Screenshot
    }
    /// <summary>
    /// Indexed by ButtonSoundType value, so entries must stay in enum order; Close and Back share
    /// one sound.
    /// </summary>
    private static readonly string[] buttonSoundData = new string[]
    {
        "click1",
        "click2",
        "click3",
        "click3",
        "save_screen"
    };

    /// <summary>
    /// Preloading button sounds lets the first click hit the cache instead of risking the load
    /// timeout.
    /// </summary>
    protected static void Setup()
    {
        SoundCache.Preload(buttonSoundData);
    }

    /// <summary>
    /// Load custom sound into SoundFxPlayer,
    /// it will be binding with cache.
    /// </summary>
    /// <param name="data">All sound name that you want to load</param>
    public static void LoadSound(string[] data)
    {
        SoundCache.Preload(data);
    }

    public static void PlayFxButton(ButtonSoundType type)
    {
        SoundCache.GetSound(
            buttonSoundData[(int)type],
            (clip) =>
            {
                SoundFxPlayer.PlayFx(MixerChannelButton, clip);
            },
            0.15f
        );
    }
    
    public static void PlayFx(MixerChannel channel, AudioClip clip)
    {
        SoundFxPlayer.PlayFx(channel.ToString(), clip);
    }

    public static void StopFx()
    {
        SoundFxPlayer.StopFx();
    }

    public static void PlayFx(MixerChannel channel, string sound)
    {
        // The lambda argument makes this call resolve to the string and Action overload below.
        PlayFx(sound, (clip) =>
        {
            PlayFx(channel, clip);
        });
    }

    public static void PlayFx(string channel, string sound)
    {
        PlayFx(sound, (clip) =>
        {
            SoundFxPlayer.PlayFx(channel, clip);
        });
    }

    public static void PlayFx(string sound, System.Action<AudioClip> playFx)
    {
        SoundCache.GetSound(sound, playFx, 0.15f);
    }

    /// <summary>
    /// Use with snippet
    /// </summary>
    public static string GetMixerChannelButton()
    {
        return MixerChannelButton;
    }
}
