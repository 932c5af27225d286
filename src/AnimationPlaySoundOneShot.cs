/*
 * Plays one clip, chosen by index, through SoundFxPlayer, keyed by the mixer group's name; bad
 * indices do nothing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AnimationPlaySoundOneShot : MonoBehaviour
{
    [SerializeField] private AudioMixerGroup channel;
    [SerializeField] private AudioClip[] audioClip;

    public void PlayOneShot(int index)
    {
        if (index < 0 || audioClip == null || index >= audioClip.Length)
        {
            return;
        }

        // channel must be assigned, because its name is read without a check.
        SoundFxPlayer.PlayFx(channel.name, audioClip[index]);
    }
}
