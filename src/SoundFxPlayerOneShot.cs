/*
 * Plays a configured clip once through SoundFxPlayer, and also each time the component is enabled
 * if playOnStart is set.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Use for oneshot sound
/// </summary>
public class SoundFxPlayerOneShot : MonoBehaviour
{
    [SerializeField]
    private AudioMixerGroup channel;
    [SerializeField]
    private string sound;
    [SerializeField]
    private bool playOnStart;

    public void Play()
    {
        // Returns when either is missing.
        if (!channel || string.IsNullOrEmpty(sound))
        {
            return;
        }

        SoundCache.GetSound(
            sound,
            (clip) =>
            {
                // The group's name is looked up again as a path, so the first group matching that
                // name receives the sound.
                SoundFxPlayer.PlayFx(channel.name, clip);
            },
            0.15f
        );
    }

    
    private void OnEnable()
    {
        if (playOnStart)
        {
            Play();
        }
    }
}
