/*
 * Lets the user edit a username and an introduction and pick an avatar, then passes all three to a
 * caller-supplied apply callback. Setup clears avatar toggles from an earlier call, fills the
 * input fields, builds one toggle per avatar loader and registers them with a single-select group.
 * Every edit to either field, and every switch to a different avatar, refreshes the character
 * counters and enables the Apply button, which Setup leaves dimmed and disabled at first.
 * currentAvatarIndex is the shared state between the selection listener and the Apply handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIProfileEdit : MonoBehaviour
{
    /// <summary>
    /// Input for Setup: the length of LoadAvatars sets how many avatar toggles are built, and
    /// OnApply receives the username, the introduction and the chosen avatar index.
    /// </summary>
    public struct Param
    {
        public string Username;
        public string Introduce;
        public int    AvatarIndex;
        public Action<Action<Sprite>>[] LoadAvatars;
        public Action<string, string, int> OnApply;
        public Action OnDisable;
    }

    [SerializeField]
    private InputField username;

    [SerializeField]
    private InputField introduce;

    [SerializeField]
    private Text usernameCount;

    [SerializeField]
    private Text introduceCount;

    [SerializeField]
    private ButtonManager apply;

    [SerializeField]
    private GameObject avatarTemplate;

    [SerializeField]
    private Transform avatarParent;

    [SerializeField]
    private Pritaza.UIKit.SingleSelect singleSelect;

    /// <summary>
    /// These limits are applied as InputField.characterLimit and are shown in the counters, e.g. a
    /// 12-character name reads "12/24".
    /// </summary>
    private const int UsernameLimit = 24;
    private const int IntroduceLimit = 180;
    /// <summary>
    /// Comes from Param.OnDisable and is only run by ClearAndroidBack.
    /// </summary>
    private System.Action onDisable;

    public void Setup(Param param)
    {
        onDisable = param.OnDisable;

        // This stays -1 when any avatar UI reference is missing, and that -1 is then what OnApply
        // receives.
        currentAvatarIndex = -1;

        if (avatarParent != null)
        {
            // Removes avatar toggles left over from an earlier Setup call.
            for (int i = avatarParent.childCount - 1; i >= 0; i--)
            {
                Destroy(avatarParent.GetChild(i).gameObject);
            }
        }

        if (singleSelect != null)
        {
            singleSelect.ClearSelect();
        }

        if (username != null)
        {
            // The text is assigned before the listener below is attached, so filling in the stored
            // value does not trigger that listener or enable Apply.
            username.text = param.Username;
            username.characterLimit = UsernameLimit;
            username.onValueChanged.AddListener((value) =>
            {
                UpdateUsernameCount();
                UpdateApplyStatus(true);
            });
        }

        if (introduce != null)
        {
            introduce.text = param.Introduce;
            introduce.characterLimit = IntroduceLimit;
            introduce.onValueChanged.AddListener((value) =>
            {
                UpdateIntroduceCount();
                UpdateApplyStatus(true);
            });
        }

        if (apply != null)
        {
            // Apply starts at half alpha and non-interactable, so the unchanged stored values
            // cannot be submitted.
            UpdateApplyStatus(false);
            apply.AddAndReplaceListener(() =>
            {
                // The texts are read when the button is clicked, so any edits made after Setup are
                // included.
                param.OnApply?.Invoke(username.text, introduce.text, currentAvatarIndex);
            });
        }

        UpdateUsernameCount();
        UpdateIntroduceCount();

        if (avatarTemplate != null && avatarParent != null && singleSelect != null)
        {
            // This is the only place where the caller's stored avatar index replaces the -1 reset.
            currentAvatarIndex = param.AvatarIndex;
            for (int i = 0; i < param.LoadAvatars.Length; i++)
            {
                int index = i;
                var avatarObject = Instantiate(avatarTemplate, avatarParent);
                var avatarToggle = avatarObject.GetComponent<UIAvatarToggle>();
                if (avatarToggle != null)
                {
                    avatarToggle.Setup(param.LoadAvatars[index]);
                    singleSelect.AddSelect(avatarToggle.GetComponent<Toggle>());
                }
            }

            // The new change listener is attached after SetSelect, so this initial selection does
            // not enable Apply.
            singleSelect.SetSelect(currentAvatarIndex);
            singleSelect.onSelectChange.RemoveAllListeners();
            singleSelect.onSelectChange.AddListener((index) =>
            {
                // Clicking the avatar that is already selected does not count as a change.
                if (currentAvatarIndex != index)
                {
                    currentAvatarIndex = index;
                    UpdateApplyStatus(true);
                }
            });
        }
    }

    public void ClearAndroidBack()
    {
        onDisable?.Invoke();
    }

    private void UpdateUsernameCount()
    {
        if (usernameCount != null)
        {
            usernameCount.text = $"{username.text.Length}/{UsernameLimit}";
        }
    }

    private void UpdateIntroduceCount()
    {
        if (introduceCount != null)
        {
            introduceCount.text = $"{introduce.text.Length}/{IntroduceLimit}";
        }
    }

    /// <summary>
    /// Keeps the button's RGB and only switches alpha, 1 when enabled and 0.5 when disabled, along
    /// with interactability.
    /// </summary>
    private void UpdateApplyStatus(bool value)
    {
        if (apply != null)
        {
            var image = apply.GetComponent<Image>();
            if (image != null)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, value ? 1 : 0.5f);
            }
            apply.Interatable(value);
        }
    }

    /// <summary>
    /// Holds the chosen avatar index, with -1 meaning none has been chosen yet.
    /// </summary>
    private int currentAvatarIndex = -1;
}
