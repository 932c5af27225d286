/*
 * Plays a named clip from SoundCache, looping by default, on an AudioSource it adds on first use,
 * and can follow the component's enabled state.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Use for loop sound
/// </summary>
public class SoundFxPlayerLoop : MonoBehaviour
{
    [SerializeField]
    private bool loop = true;
    [SerializeField]
    private AudioMixerGroup channel;
    [SerializeField]
    private string sound;
    [SerializeField]
    private bool autoPlay;

    private AudioSource audioSource;
    public void Play()
    {
        // Returns only when both are missing; with no channel the source plays to the default
        // output.
        if (!channel && string.IsNullOrEmpty(sound))
        {
            return;
        }

        // Channel and loop are applied once, when the source is created, so later changes to those
        // fields do not reach it.
        if (!audioSource)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = channel;
            audioSource.loop = loop;
        }
        
        if (audioSource.isPlaying)
        {
            return;
        }

        // A load slower than the timeout leaves the source silent until Play is called again.
        SoundCache.GetSound(sound, (clip) =>
        {
            audioSource.clip = clip;
            audioSource.Play();
        }, 0.15f);
    }

    public void Stop()
    {
        if (!audioSource)
        {
            return;
        }

        audioSource.Stop();
    }

    private void OnEnable()
    {
        if (autoPlay)
        {
            Play();
        }
    }

    private void OnDisable()
    {
        if (autoPlay)
        {
            Stop();
        }
    }
}
