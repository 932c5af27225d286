/*
 * Static wrapper over an AudioMixer's exposed parameters, where muting drives the master parameter
 * to a floor value and unmuting restores the value read at Setup.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundController
{
    protected SoundController() { }

    private const float MIXER_MIN_VALUE = -80f;

    private static float masterVol;
    private static string masterCh;
    public static AudioMixer Mixer { get; private set; }

    protected static void Setup(AudioMixer mixer, string masterChannel)
    {
        masterCh = masterChannel;
        Mixer = mixer;
        // The master value read here is what unmuting restores, so any later change to the master
        // parameter is replaced on unmute.
        Mixer.GetFloat(masterChannel, out masterVol);
    }

    public static bool Mute
    {
        get
        {
            Mixer.GetFloat(masterCh, out var val);
            // Mute reads true only while the master parameter sits at the -80 floor.
            return Mathf.Approximately(val, MIXER_MIN_VALUE);
        }
        set
        {
            if (value)
            {
                Mixer.SetFloat(masterCh, MIXER_MIN_VALUE);
            }
            else
            {
                Mixer.SetFloat(masterCh, masterVol);
            }
        }
    }

    public static void SetVolumeChannel(string channel, float volume)
    {
        Mixer.SetFloat(channel, volume);
    }

    public static float GetVolumeChannel(string channel)
    {
        if (Mixer.GetFloat(channel, out var vol))
        {
            return vol;
        }
        // Throws when the mixer does not expose the parameter, while SetVolumeChannel ignores
        // SetFloat's result.
        throw new System.Exception("mixer not have " + channel + " channel");
    }
}
