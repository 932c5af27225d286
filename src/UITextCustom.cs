using System;
using UnityEngine;
using UnityEngine.UI;

public class UITextCustom : CloseUIEvent
{
    [SerializeField] Text title;
    [SerializeField] WordCut content;
    [SerializeField] Text confirmText;
    [SerializeField] ButtonManager confirm;
    [SerializeField] GameObject close;

    public struct Param
    {
        public string Title;
        public string Content;
        public string Confirm;
        public bool DisableClose;
        public Action OnConfirm;
        public Action OnClose;
    }

    public void Setup(Param param)
    {
        if (title != null)
        {
            title.text = param.Title;
        }

        if (content != null)
        {
            content.SetMessage(param.Content);
        }

        if (confirmText != null)
        {
            confirmText.text = param.Confirm;
        }

        if (close != null)
        {
            // DisableClose hides only the close object. The dialog's close event is still
            // registered below.
            close.SetActive(!param.DisableClose);
        }

        // AddListener adds to existing handlers, so calling Setup again stacks them. OnConfirm
        // runs before DoClose.
        if (confirm != null)
        {
            confirm.AddListener(() =>
            {
                param.OnConfirm?.Invoke();
                DoClose();
            });
        }

        // The close callback is registered only when a UIDialogBase sits on the same GameObject.
        var uiDialogBase = GetComponent<UIDialogBase>();
        if (uiDialogBase != null)
        {
            uiDialogBase.AddCloseEvent(() =>
            {
                param.OnClose?.Invoke();
                DoClose();
            });
        }
    }
}
