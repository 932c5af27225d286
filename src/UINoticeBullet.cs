/*
 * Notice dialog that adds one bullet entry per string. Confirming runs onConfirm and closes the
 * dialog, and onClose runs during cleanup.
 */
using System;
using UnityEngine;

public class UINoticeBullet : CloseUIEvent
{
    [SerializeField] private UINoticeBulletContent bulletContent;
    [SerializeField] private Transform contentParent;
    [SerializeField] private ButtonManager confirmBtn;

    public void Setup(string[] notices, Action onConfirm, Action onClose)
    {
        // notices must not be null, and an empty array adds no entries.
        foreach (string notice in notices)
        {
            CreateContent(notice);
        }

        AddCleanupEvent(() =>
        {
            onClose?.Invoke();
        });

        if (confirmBtn)
        {
            confirmBtn.AddAndReplaceListener(() =>
            {
                onConfirm?.Invoke();
                DoClose();
            });
        }
    }

    private void CreateContent(string text)
    {
        // Without a bullet template no entries are created.
        if (!bulletContent) return;

        var content = Instantiate(bulletContent, contentParent);
        content.SetText(text);
    }
}
