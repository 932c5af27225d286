/*
 * Plays one clip, chosen by index, through an AudioSource that is added on first play and routed
 * to the configured mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AnimationPlaySound : MonoBehaviour
{
	[SerializeField] private AudioMixerGroup channel;
	[SerializeField] private bool loop;
    [SerializeField] private AudioClip[] audioClip;
    
    private AudioSource audioSource;

    public void Play(int index)
	{
		// Negative or too-large indices and a missing clip array are ignored.
		if (index < 0 || audioClip == null || index >= audioClip.Length)
		{
			return;
		}
		// The source is created only once, and channel and loop are applied only then.
		if(!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = channel;
            audioSource.loop = loop;
        }
        // Stopping first makes a new clip replace a playing one rather than overlap it.
        Stop();
        audioSource.clip = audioClip[index];
        audioSource.Play();
	}

    public void Stop()
    {
        if (audioSource)
        {
            audioSource.Stop();
        }
    }
}
