/*
 * Generic dialog that keeps UICloseable's back and close behaviour and adds a title setter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI พื้นฐานสำหรับ dialog
/// </summary>
public class UIDialogBase : UICloseable
{
    [SerializeField] private Text textTitle;
    [SerializeField] private UIText title;

    /// <summary>
    /// ตั้งข้อความไปที่ title
    /// </summary>
    public void SetTitle(string title)
    {
        // Either text component may be assigned, and each one present receives the same string.
        if (textTitle != null)
        {
            textTitle.text = title;
        }

        if (this.title != null)
        {
            this.title.text = title;
        }
    }
}
