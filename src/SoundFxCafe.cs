/*
 * Plays a looping ambient clip while eating is under way. PlayEat and StopEat count up and down,
 * and each call starts or stops a BGMPlayer that Setup adds, based on whether the count is above
 * zero.
 */
using UnityEngine;

public class SoundFxCafe : MonoBehaviour
{
    private BGMPlayer envSoundPlayer;
    private AudioClip envSoundClip;
    private int eatingCounter;

    /// <summary>
    /// Setup clip and player
    /// </summary>
    public void Setup(AudioClip clip)
    {
        envSoundClip = clip;

        // Adding BGMPlayer also adds an AudioSource through its RequireComponent; output goes to
        // the first group matching CafeEnvironment, and an empty match throws.
        envSoundPlayer = gameObject.AddComponent<BGMPlayer>();
        var audioSource = envSoundPlayer.GetComponent<AudioSource>();
        if (audioSource)
        {
            audioSource.outputAudioMixerGroup = SoundController.Mixer.FindMatchingGroups("CafeEnvironment")[0];
        }
    }

    public void PlayEat()
    {
        ++eatingCounter;
        UpdateEnvSound();
    }

    public void StopEat()
    {
        --eatingCounter;
        UpdateEnvSound();
    }

    private void UpdateEnvSound()
    {
        if (eatingCounter > 0)
        {
            if (envSoundPlayer)
            {
                // Each call while a clip is already playing makes BGMPlayer fade out and restart
                // the clip.
                envSoundPlayer.PlayBGM(envSoundClip);
            }
        }
        else
        {
            if (envSoundPlayer)
            {
                envSoundPlayer.StopBGM();
            }
        }
    }
}
