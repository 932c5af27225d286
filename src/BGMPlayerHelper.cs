/*
 * Manages a main music player and an override music player, both prefab instances that survive
 * scene loads and are found by GameObject name. PlayBGM skips clips that are already playing;
 * otherwise it retires the current main player and spawns a new one. OverrideBGM fades the main
 * player out and plays on a separate instance named for overrides. StopOverrideBGM retires that
 * instance and fades the main player back in. Retired players get an "-old" name suffix, so name
 * lookups stop finding them while they fade out and wait to be destroyed.
 */
using UnityEngine;

public static class BGMPlayerHelper
{
    private const string BGMPlayerPath = "NewUI/BGMPlayer";
    private const string BGMPlayerName = "BGMPlayer";
    private const string BGMPlayerOverrideName = "BGMPlayerOverride";

    public static void PlayBGM(AudioClip audioClip)
    {
        PlayBGM(null, audioClip);
    }

    public static void PlayBGM(AudioClip audioClipHead, AudioClip audioClipBody)
    {
        // A missing body clip acts as a stop request, even when a head clip is passed.
        if (!audioClipBody)
        {
            // StopBGM cause GameObject destroy more than 1 frames
            StopBGM();
            return;
        }

        // Check if BGM player is using current BGM
        var BGMPlayer = GetBGMPlayer();
        if (BGMPlayer)
        {
            // Return if current BGM is same
            var BGMPlayerComponent = BGMPlayer.GetComponent<BGMPlayer>();
            if (audioClipHead)
            {
                // The two-clip check passes when either the head or the body equals the stored
                // one.
                if (BGMPlayerComponent.CheckPlayingBGM(audioClipHead, audioClipBody))
                {
                    return;
                }
            }
            else
            {
                if (BGMPlayerComponent.CheckPlayingBGM(audioClipBody))
                {
                    return;
                }
            }
        }

        // Stop last played BGM
        StopBGM();

        // Play new BGM
        var BGMPlayerNewComponent = NewBGMPlayer().GetComponent<BGMPlayer>();
        if (BGMPlayerNewComponent)
        {
            if (audioClipHead)
            {
                BGMPlayerNewComponent.PlayBGM(audioClipHead, audioClipBody);
            }
            else
            {
                BGMPlayerNewComponent.PlayBGM(audioClipBody);
            }
        }
    }

    public static void OverrideBGM(AudioClip audioClip)
    {
        OverrideBGM(null, audioClip);
    }

    public static void OverrideBGM(AudioClip audioClipHead, AudioClip audioClipBody)
    {
        if (!audioClipBody)
        {
            // StopBGM cause GameObject destroy more than 1 frames
            StopOverrideBGM();
            return;
        }

        var BGMPlayerOverride = GetBGMPlayerOverride();
        if (BGMPlayerOverride)
        {
            // Return if current BGM is same
            var BGMOverridePlayerComponent = BGMPlayerOverride.GetComponent<BGMPlayer>();
            if (audioClipHead)
            {
                if (BGMOverridePlayerComponent.CheckPlayingBGM(audioClipHead, audioClipBody))
                {
                    return;
                }
            }
            else
            {
                if (BGMOverridePlayerComponent.CheckPlayingBGM(audioClipBody))
                {
                    return;
                }
            }
        }

        // Fade out last player
        var BGMPlayer = GetBGMPlayer();
        if (BGMPlayer)
        {
            var BGMPlayerComponent = BGMPlayer.GetComponent<BGMPlayer>();
            if (BGMPlayerComponent)
            {
                // The main player is only faded, not stopped, so it keeps its clips and
                // StopOverrideBGM can fade it back in.
                BGMPlayerComponent.FadeOutBGM();
            }
        }

        // Stop last override player
        StopOverrideBGM();

        var BGMPlayerOverrideNew = NewBGMPlayer();
        // NewBGMPlayer gives the main name, and this rename keeps GetBGMPlayer from finding the
        // override instance.
        BGMPlayerOverrideNew.name = BGMPlayerOverrideName;
        var BGMPlayerOverrideNewComponent = BGMPlayerOverrideNew.GetComponent<BGMPlayer>();
        if (BGMPlayerOverrideNewComponent)
        {
            if (audioClipHead)
            {
                BGMPlayerOverrideNewComponent.PlayBGM(audioClipHead, audioClipBody);
            }
            else
            {
                BGMPlayerOverrideNewComponent.PlayBGM(audioClipBody);
            }
        }
    }

    public static void StopBGM()
    {
        var BGMPlayer = GetBGMPlayer();
        if (!BGMPlayer)
        {
            return;
        }

        var BGMPlayerComponent = BGMPlayer.GetComponent<BGMPlayer>();
        if (!BGMPlayerComponent)
        {
            // An object with the expected name but no BGMPlayer is destroyed at once.
            Object.Destroy(BGMPlayer);
            return;
        }

        // Component.name writes the GameObject's name, so the suffix removes the object from
        // GameObject.Find at once and lets a new player take the name in the same frame;
        // destruction waits for the fade-out plus half a second.
        BGMPlayerComponent.name += "-old";
        BGMPlayerComponent.StopBGM(() =>
        {
            Object.Destroy(BGMPlayer, 0.5f);
        });
    }

    public static void StopOverrideBGM()
    {
        var BGMPlayerOverride = GetBGMPlayerOverride();
        if (BGMPlayerOverride)
        {
            var BGMPlayerOverrideComponent = BGMPlayerOverride.GetComponent<BGMPlayer>();
            if (!BGMPlayerOverrideComponent)
            {
                Object.Destroy(BGMPlayerOverride);
                return;
            }
            BGMPlayerOverrideComponent.name += "-old";
            BGMPlayerOverrideComponent.StopBGM(() =>
            {
                Object.Destroy(BGMPlayerOverride, 0.5f);
            });
        }

        // Fade in last player
        var BGMPlayer = GetBGMPlayer();
        if (BGMPlayer)
        {
            var BGMPlayerComponent = BGMPlayer.GetComponent<BGMPlayer>();
            if (BGMPlayerComponent)
            {
                // Runs even when no override existed, bringing the main player's volume back up.
                BGMPlayerComponent.FadeInBGM();
            }
        }
    }
    private static GameObject GetBGMPlayer()
    {
        // GameObject.Find sees only active objects and returns the first match.
        return GameObject.Find(BGMPlayerName);
    }
    private static GameObject GetBGMPlayerOverride()
    {
        return GameObject.Find(BGMPlayerOverrideName);
    }
    private static GameObject NewBGMPlayer()
    {
        // Loads the prefab from Resources and instantiates it; DontDestroyOnLoad keeps the music
        // running through scene changes.
        var obj = Object.Instantiate(Resources.Load<GameObject>(BGMPlayerPath));
        obj.name = BGMPlayerName;
        Object.DontDestroyOnLoad(obj);
        return obj;
    }
}
