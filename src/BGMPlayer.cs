/*
 * Plays background music on the required AudioSource, either as one looping clip or as a head clip
 * played once and then a looping body clip, with volume fades of about one second. PlayBGM stores
 * the clips, starts playback and fades in. If a clip is already assigned, PlayBGM first runs
 * StopBGM and calls itself again from the fade-out callback. WaitToPlayBody checks each frame
 * until the head ends, then swaps in the body. StopBGM cancels that wait, fades out and clears the
 * source clip and the stored clips, which the Check and Get methods read.
 */
using System.Collections;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(AudioSource))]
public class BGMPlayer : MonoBehaviour
{
    private AudioSource audioSource;
    private AudioClip audioClipHead;
    private AudioClip audioClipBody;
    /// <summary>
    /// Handle of the running WaitToPlayBody coroutine, or null when no head-to-body switch is
    /// pending; StopBGM uses it to cancel the switch.
    /// </summary>
    private Coroutine coroutineWaitPlayBoby;

    public void PlayBGM(AudioClip audioClip, System.Action action = null)
    {
        PlayBGM(null, audioClip, action);
    }

    public void PlayBGM(AudioClip audioClipHead, AudioClip audioClipBody, System.Action action = null)
    {
        if (!audioSource)
        {
            return;
        }

        // The clip stays assigned until a fade-out callback clears it, so the call made after the
        // fade finds a null clip and continues to the code below.
        if (audioSource.clip != null)
        {
            // If audioSource is playing BGM, Stop BGM before play requested BGM
            StopBGM(() => { PlayBGM(audioClipHead, audioClipBody, action); });
            return;
        }

        this.audioClipHead = audioClipHead;
        this.audioClipBody = audioClipBody;

        if (audioClipHead)
        {
            // Is it a loop bgm or not
            audioSource.loop = false;
            audioSource.clip = audioClipHead;
            audioSource.Play();

            // Wait for playing audioClipHead and then play audioClipBody
            coroutineWaitPlayBoby = StartCoroutine(WaitToPlayBody());
        }
        else
        {
            audioSource.loop = true;
            audioSource.clip = audioClipBody;
            audioSource.Play();
        }

        FadeInBGM(action);
    }

    public void StopBGM(System.Action action = null)
    {
        if (!audioSource)
        {
            return;
        }

        // Stop waiting play body coroutine if Playing
        if (coroutineWaitPlayBoby != null)
        {
            StopCoroutine(coroutineWaitPlayBoby);
            coroutineWaitPlayBoby = null;
        }

        // Stop playing bgm
        FadeOutBGM(() =>
        {
            // Reset value
            audioSource.clip = null;
            audioClipHead = null;
            audioClipBody = null;

            if (action != null)
            {
                action();
            }
        });
    }

    public void FadeInBGM(System.Action action = null)
    {
        StartCoroutine(FadeBGM(FadeType.In, () =>
        {
            if (action != null)
            {
                action();
            }
        }));
    }

    public void FadeOutBGM(System.Action action = null)
    {
        StartCoroutine(FadeBGM(FadeType.Out, () =>
        {
            if (action != null)
            {
                action();
            }
        }));
    }

    /// <summary>
    /// Compares against either stored clip; both are null after a finished StopBGM, so passing null
    /// then returns true.
    /// </summary>
    public bool CheckPlayingBGM(AudioClip audioClip)
    {
        return audioClip == audioClipHead || audioClip == audioClipBody;
    }

    public bool CheckPlayingBGM(AudioClip audioClipHead, AudioClip audioClipBody)
    {
        // True when either position matches, so a matching head or a matching body alone is
        // enough.
        return this.audioClipHead == audioClipHead || this.audioClipBody == audioClipBody;
    }

    public AudioClip GetPlayingBGM()
    {
        if (audioSource)
        {
            return audioSource.clip;
        }
        return null;
    }

    private enum FadeType
    {
        In,
        Out
    }

    private IEnumerator WaitToPlayBody()
    {
        while (audioSource.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        // Reached only after the head clip has stopped playing; the body then loops until StopBGM.
        audioSource.loop = true;
        audioSource.clip = audioClipBody;
        audioSource.Play();

        coroutineWaitPlayBoby = null;
    }

    private IEnumerator FadeBGM(FadeType fade, System.Action action = null)
    {
        float FADE_TIME = 1f;
        // The start value resumes from the current volume. Fading in from 0.6 starts the counter
        // at 0.6, so 0.4 s remain; fading out from 0.3 starts it at 0.7, so the volume keeps
        // falling from 0.3 instead of jumping to 1.
        float counter = 0f;

        // Set start counter value
        switch (fade)
        {
            case FadeType.In:
                counter = (audioSource.volume * FADE_TIME);
                break;
            case FadeType.Out:
                counter = ((1f - audioSource.volume) * FADE_TIME);
                break;
        }

        // Fade process
        while (counter < FADE_TIME)
        {
            counter += Time.deltaTime;
            // Clamping keeps progress at most 1, so the last frame sets the volume to exactly 1 or
            // 0.
            if (counter > FADE_TIME)
            {
                counter = FADE_TIME;
            }

            float progress = counter / FADE_TIME;
            switch (fade)
            {
                case FadeType.In:
                    audioSource.volume = progress;
                    break;
                case FadeType.Out:
                    audioSource.volume = 1.0f - progress;
                    break;
            }
            yield return new WaitForEndOfFrame();
        }

        if (action != null)
        {
            action.Invoke();
        }
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Starting at zero makes the first FadeInBGM rise over the full second.
        audioSource.volume = 0f;
    }
}
