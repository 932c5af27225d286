/*
 * Sets the message of a single notice bullet entry.
 */
using UnityEngine;

public class UINoticeBulletContent : MonoBehaviour
{
    [SerializeField] private UITextTMP noticeText;

    public void SetText(string text)
    {
        if (noticeText)
        {
            noticeText.SetMessage(text);
        }
    }
}
