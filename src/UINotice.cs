/*
 * Notice dialog that sets its message and optional header and closes when confirmed.
 */
using System;
using UnityEngine;

public class UINotice : CloseUIEvent
{
    [SerializeField] protected UITextTMP notice;
    [SerializeField] protected UIText headerText;
    [SerializeField] protected ButtonManager confirm;

    public void Setup(string content, string header, Action callback = null)
    {
        if (notice != null) notice.SetMessage(content);
        // A blank or whitespace header keeps the prefab's existing header.
        if (headerText && !string.IsNullOrWhiteSpace(header))
            headerText.text = header;

        if (confirm != null)
            confirm.AddListener(() =>
            {
                // The callback runs before the dialog closes.
                callback?.Invoke();
                DoClose();
            }, false);
    }
}
