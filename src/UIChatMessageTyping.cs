/*
 * A typing-indicator row built on UIChatMessage, which shows its message container as soon as it
 * wakes. ShowTyping sets the avatar when one is given. Without an avatar it hides both the
 * avatar's parent object and the name. The name "empty" keeps the name hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatMessageTyping : UIChatMessage
{
    [SerializeField] private GameObject     avatarParent;

    /// <summary>
    /// Unlike the base Awake, this one makes messageContainer visible at once, so the indicator's
    /// frame shows before any text is set.
    /// </summary>
    private void Awake()
    {
        if (textName)
            textName.gameObject.SetActive(false);
        if (imageAvatar)
            imageAvatar.gameObject.SetActive(false);
        if (messageContainer)
            messageContainer.gameObject.SetActive(true);

        if (!root)
            throw new MissingReferenceException(nameof(root));

        if (!layout)
            throw new MissingReferenceException(nameof(layout));

        var rootRect = root.GetComponent<RectTransform>();
        if (!rootRect)
            return;
        padding = Mathf.Abs(rootRect.sizeDelta.y);
        minHight = layout.preferredHeight;
    }

    public void ShowTyping(string name, Sprite avatar)
    {
        // A missing avatar also hides the name, though a later SetName can show it again.
        if (avatar)
        {
            SetAvatar(avatar);
        }
        else
        {
            SetEnableAvatar(false);
            SetEnableName(false);
        }

        // Case-sensitive check. Any other string, including an empty one, is shown as the name.
        if (name.Equals("empty"))
        {
            SetEnableName(false);
            return;
        }
        SetName(name);
    }

    private void SetEnableAvatar(bool isEnable)
    {
        if (avatarParent)
            avatarParent.gameObject.SetActive(isEnable);
    }

    private void SetEnableName(bool isEnable)
    {
        if (textName)
            textName.gameObject.SetActive(isEnable);
    }
}
