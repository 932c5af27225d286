/*
 * Fills a dialog's title, body and confirm label, and wires the confirm button to run an optional
 * callback and then close through the inherited DoClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITextContent : CloseUIEvent
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text content;
    [SerializeField]
    Text confirm;
    [SerializeField]
    Button confirmButton;
    [SerializeField]
    GameObject closeButton;

    public void Setup(string title, string content, string confirm, Action onConfirm = null, bool hideCloseButton = false)
    {
        this.title.text = title;
        this.content.text = content;
        this.confirm.text = confirm;
        // AddListener adds a listener on every Setup call, so calling Setup twice makes one click
        // run both callbacks.
        confirmButton.onClick.AddListener(() =>
        {
            {
                onConfirm?.Invoke();
                DoClose();
            };
        });
        closeButton.SetActive(!hideCloseButton);
    }
}
