/*
 * Fills a settings screen from a Param snapshot and wires each control to a callback in that same
 * Param. Every callback that returns true makes the screen call the inherited DoClose, and a null
 * callback counts as false. Each serialized reference is null-checked on its own, so a prefab may
 * leave any control out. Calling Setup again adds a second set of toggle and slider listeners,
 * because UnityEvent.AddListener keeps the existing ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISetting : CloseUIEvent
{
    [SerializeField] Toggle musicToggle;
    [SerializeField] Image musicToggleBG;
    [SerializeField] Slider musicSlider;
    [SerializeField] Toggle soundToggle;
    [SerializeField] Image soundToggleBG;
    [SerializeField] Slider soundSlider;
    [SerializeField] Toggle vibrateToggle1;
    [SerializeField] Image vibrateToggleBG1;
    [SerializeField] Toggle vibrateToggle2;
    [SerializeField] Image vibrateToggleBG2;
    [SerializeField] Toggle[] novelTextSpeedToggles;
    [SerializeField] Toggle[] chatBalloonSpeedToggles;
    [SerializeField] ButtonManager news;
    [SerializeField] ButtonManager term;
    [SerializeField] ButtonManager policy;
    [SerializeField] ButtonManager contact;
    [SerializeField] GameObject contactNotice;
    [SerializeField] ButtonManager bindAccount;
    [SerializeField] GameObject bindAccountNotice;
    [SerializeField] ButtonManager logout;
    [SerializeField] ButtonManager facebookButton;
    [SerializeField] ButtonManager facebookGroupButton;
    [SerializeField] ButtonManager youtubeButton;
    [SerializeField] ButtonManager tiktokButton;
    [SerializeField] ButtonManager xButton;
    [SerializeField] Text userID;
    [SerializeField] Text gameVersion;

    /// <summary>
    /// Carries both the values to display and the callbacks for changes; each Func returning bool
    /// tells Setup whether to close the screen afterwards, and mute, vibrate and speed values reach
    /// the callbacks as ints.
    /// </summary>
    public struct Param
    {
        public float MusicVolume;
        public bool MusicMute;
        public float SoundVolume;
        public bool SoundMute;
        public bool Vibrate;
        public int NovelTextSpeedIndex;
        public int ChatBalloonSpeedIndex;
        public string UserID;
        public string GameVersion;

        public Func<float, bool> SetMusicVolume;
        public Func<int, bool> SetMusicMute;
        public Func<float, bool> SetSoundVolume;
        public Func<int, bool> SetSoundMute;
        public Func<int, bool> SetVibrate;
        public Func<bool, bool> DoEnableVibrate;
        public Func<int, bool> SetNovelTextSpeed;
        public Func<int, bool> SetChatBalloonSpeed;
        public Func<bool> OnNews;
        public Func<bool> OnTerm;
        public Func<bool> OnPolicy;
        public Func<bool> OnContact;
        public bool ShowContactNotice;
        public Func<bool> OnBindAccount;
        public bool ShowBindAccountNotice;
        public Func<bool> OnLogout;
        public Action<Action> DoClose;
        public Action OnClose;
        public Func<bool> OnFacebookPress;
        public Func<bool> OnFacebookGroupPress;
        public Func<bool> OnYoutubePress;
        public Func<bool> OnTikTokPress;
        public Func<bool> OnXPress;
    }

    public void Setup(Param param)
    {
        if (musicToggle != null)
        {
            // The saved state is assigned before the listener is added, so restoring it does not
            // call SetMusicMute back.
            musicToggle.isOn = param.MusicMute;

            musicToggle.onValueChanged.AddListener((v) =>
            {
                // The background image is shown only while the toggle is off, that is while music
                // is not muted.
                if (musicToggleBG != null)
                    musicToggleBG.enabled = !v;
                // Convert.ToInt32 sends 1 when muted and 0 when not.
                if (param.SetMusicMute?.Invoke(Convert.ToInt32(v)) ?? false)
                    DoClose();
            });
        }
        // Syncs the background with the restored state once, since the listener above did not run
        // for it.
        if (musicToggleBG != null && musicToggle != null)
            musicToggleBG.enabled = !musicToggle.isOn;

        if (musicSlider != null)
        {
            // Volume is kept on a 0 to 100 scale while the slider works in fractions: 75 becomes
            // 0.75 here and is multiplied back to 75 when the user moves the slider.
            musicSlider.value = param.MusicVolume / 100;

            musicSlider.onValueChanged.AddListener((v) =>
            {
                if (param.SetMusicVolume?.Invoke(v * 100) ?? false)
                    DoClose();
            });
        }

        // Sound controls follow the music controls step for step, with their own callbacks.
        if (soundToggle != null)
        {
            soundToggle.isOn = param.SoundMute;

            soundToggle.onValueChanged.AddListener((v) =>
            {
                if (soundToggleBG != null)
                    soundToggleBG.enabled = !v;
                if (param.SetSoundMute?.Invoke(Convert.ToInt32(v)) ?? false)
                    DoClose();
            });
        }
        if (soundToggleBG != null && soundToggle != null)
            soundToggleBG.enabled = !soundToggle.isOn;


        if (soundSlider != null)
        {
            soundSlider.value = param.SoundVolume / 100;

            soundSlider.onValueChanged.AddListener((v) =>
            {
                if (param.SetSoundVolume?.Invoke(v * 100) ?? false)
                    DoClose();
            });
        }

        // Two vibrate toggles show the same setting; a toggle that is on means vibration is off,
        // hence the negation of param.Vibrate.
        if (vibrateToggle1 != null)
        {
            vibrateToggle1.isOn = !param.Vibrate;
            vibrateToggle1.onValueChanged.AddListener((v) =>
            {
                if (vibrateToggleBG1 != null)
                    vibrateToggleBG1.enabled = !v;
                // Setting toggle2.isOn fires toggle2's listener when the value changes; that
                // listener writes the same value back to toggle1, which is unchanged, so the cycle
                // stops.
                if (vibrateToggle2 != null)
                    vibrateToggle2.isOn = vibrateToggle1.isOn;
                if(vibrateToggleBG2 != null && vibrateToggle2 != null)
                    vibrateToggleBG2.enabled = !vibrateToggle2.isOn;

                // Both vibrate callbacks run on every change and each may close the screen; with v
                // true (toggle on), DoEnableVibrate gets false and SetVibrate gets 0.
                if (param.DoEnableVibrate?.Invoke(!vibrateToggle1.isOn) ?? false)
                    DoClose();
                if (param.SetVibrate?.Invoke(Convert.ToInt32(!v)) ?? false)
                    DoClose();
            });
        }
        if (vibrateToggleBG1 != null && vibrateToggle1 != null)
            vibrateToggleBG1.enabled = !vibrateToggle1.isOn;

        if (vibrateToggle2 != null)
        {
            // Assigned before toggle2's listener exists, so this restore does not reach toggle1's
            // listener.
            vibrateToggle2.isOn = !param.Vibrate;
            // Toggle2 reports nothing itself: copying its state to toggle1 fires toggle1's
            // listener, which passes the change to the callbacks.
            vibrateToggle2.onValueChanged.AddListener((v) =>
            {
                if (vibrateToggleBG2 != null)
                    vibrateToggleBG2.enabled = !v;
                if (vibrateToggle1 != null)
                    vibrateToggle1.isOn = vibrateToggle2.isOn;
                if (vibrateToggleBG1 != null && vibrateToggle1 != null)
                    vibrateToggleBG1.enabled = !vibrateToggle1.isOn;
            });
        }
        if (vibrateToggleBG2 != null && vibrateToggle2 != null)
            vibrateToggleBG2.enabled = !vibrateToggle2.isOn;

        if(novelTextSpeedToggles != null)
        {
            for(int i = 0; i < novelTextSpeedToggles.Length; i++)
            {
                // Copies the loop variable so each lambda keeps its own index.
                int index = i;
                novelTextSpeedToggles[index].onValueChanged.AddListener((v) =>
                {
                    // Only the toggle being switched on reports, so a toggle switched off in the
                    // same change does not send its index.
                    if (v)
                    {
                        if (param.SetNovelTextSpeed?.Invoke(index) ?? false)
                            DoClose();
                    }
                });
            }
            // The listeners are already attached, so if this toggle was off, turning it on calls
            // SetNovelTextSpeed with the stored index during Setup; the index must lie within the
            // array or this throws.
            novelTextSpeedToggles[param.NovelTextSpeedIndex].isOn = true;
        }

        if (chatBalloonSpeedToggles != null)
        {
            for (int i = 0; i < chatBalloonSpeedToggles.Length; i++)
            {
                int index = i;
                chatBalloonSpeedToggles[index].onValueChanged.AddListener((v) =>
                {
                    if (v)
                    {
                        if (param.SetChatBalloonSpeed?.Invoke(index) ?? false)
                            DoClose();
                    }
                });
            }
            // As with the novel text speed, the stored index must be in range, and selecting it
            // reaches SetChatBalloonSpeed when the toggle was off.
            chatBalloonSpeedToggles[param.ChatBalloonSpeedIndex].isOn = true;
        }

        // Each link-style button runs its callback and closes the screen when that returns true.
        if (news != null)
            news.AddListener(() =>
            {
                if (param.OnNews?.Invoke() ?? false)
                    DoClose();
            }, false);
        if (term != null)
            term.AddListener(() =>
            {
                if (param.OnTerm?.Invoke() ?? false)
                    DoClose();
            }, false);
        if (policy != null)
            policy.AddListener(() =>
            {
                if (param.OnPolicy?.Invoke() ?? false)
                    DoClose();
            }, false);
        if (contact != null)
            contact.AddListener(() =>
            {
                if (param.OnContact?.Invoke() ?? false)
                    DoClose();
            }, false);
        // The notice objects are only shown or hidden from the flags here; nothing in this class
        // updates them later.
        if (contactNotice != null)
            contactNotice.SetActive(param.ShowContactNotice);
        if (bindAccount != null)
            bindAccount.AddListener(() =>
            {
                if (param.OnBindAccount?.Invoke() ?? false)
                    DoClose();
            }, false);
        if (bindAccountNotice != null)
            bindAccountNotice.SetActive(param.ShowBindAccountNotice);
        if (logout != null)
            logout.AddListener(() =>
            {
                if (param.OnLogout?.Invoke() ?? false)
                    DoClose();
            }, false);

        // A null UserID or GameVersion concatenates as an empty string, leaving only the label
        // prefix.
        if (userID != null)
            userID.text = "User ID " + param.UserID;
        if (gameVersion != null)
            gameVersion.text = "Version " + param.GameVersion;

        // These checks use UnityEngine.Object's implicit bool, which is also false for a destroyed
        // object.
        if (facebookButton)
        {
            facebookButton.AddAndReplaceListener(() =>
            {
                if (param.OnFacebookPress?.Invoke() ?? false)
                    DoClose();
            }, false);
        }
        if (facebookGroupButton)
        {
            facebookGroupButton.AddAndReplaceListener(() =>
            {
                if (param.OnFacebookGroupPress?.Invoke() ?? false)
                    DoClose();
            }, false);
        }
        if (youtubeButton)
        {
            youtubeButton.AddAndReplaceListener(() =>
            {
                if (param.OnYoutubePress?.Invoke() ?? false)
                    DoClose();
            }, false);
        }
        if (tiktokButton)
        {
            tiktokButton.AddAndReplaceListener(() =>
            {
                if (param.OnTikTokPress?.Invoke() ?? false)
                    DoClose();
            }, false);
        }
        if (xButton)
        {
            xButton.AddAndReplaceListener(() =>
            {
                if (param.OnXPress?.Invoke() ?? false)
                    DoClose();
            }, false);
        }

        // Registers the caller's close handler with the base class.
        AddCleanupEvent(param.OnClose);

        // Hands the caller an action that closes this screen, so outside code can dismiss it
        // without holding the instance.
        param.DoClose?.Invoke(() => DoClose());
    }
}
