/*
 * Plays one-off effects on temporary GameObjects routed to a mixer group, and remembers only the
 * latest source so StopFx can cut it off.
 */
using UnityEngine;

public static class SoundFxPlayer
{
    private static AudioSource _lastPlay = null;

    public static void PlayFx(string channel, AudioClip soundFx)
    {
        if (!soundFx)
        {
            return;
        }
        
        var mixer = SoundController.Mixer.FindMatchingGroups(channel);
        if (mixer.Length == 0)
        {
            Debug.LogError("mixer not have " + channel + " channel");
            return;
        }

        // Create game object that hold SoundFx for playing sound in channel that not dependent on camera
        var goSoundFx = new GameObject("SoundFx");
        var audioSource = goSoundFx.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = mixer[0];
        audioSource.clip = soundFx;
        audioSource.Play();
        // The extra second of lifetime leaves a margin past the end of the clip before the object
        // is destroyed.
        Object.Destroy(goSoundFx, soundFx.length + 1.0f);

        // Each call overwrites the previous source, so StopFx reaches only the most recent effect.
        _lastPlay = audioSource;
    }

    public static void StopFx()
    {
        if (_lastPlay)
        {
            _lastPlay.Stop();
        }
    }
}
