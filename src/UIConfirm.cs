/*
 * Configures a confirm dialog from one SetupParam. Texts replace the prefab's defaults only when
 * supplied, and confirm runs onConfirm and then closes. onClose is hooked to the close event of a
 * UIDialogBase on the same GameObject, which that dialog's back or close button raises.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirm : CloseUIEvent
{
    [SerializeField] private Text title = null;
    [SerializeField] private UITextTMP content = null;
    [SerializeField] private Text confirmBtnText = null;
    [SerializeField] private ButtonManager confirm = null;
    [SerializeField] private Text cancelBtnText = null;

    public void Setup(SetupParam param)
    {
        if (title != null)
        {
            // A null or empty title keeps whatever text the prefab already shows.
            if (!String.IsNullOrEmpty(param.title) || !String.IsNullOrWhiteSpace(param.title))
            {
                title.text = param.title;
            }
        }

        if (content != null)
        {
            if (!String.IsNullOrEmpty(param.content) || !String.IsNullOrWhiteSpace(param.content))
            {
                content.SetMessage(param.content);
            }    
        }

        if (confirm != null)
        {
            confirm.AddListener(() =>
            {
                param.onConfirm?.Invoke();
                DoClose();
            });
        }

        // Button labels change only for non-empty strings; otherwise the prefab labels stay.
        if (confirmBtnText != null && !String.IsNullOrEmpty(param.confirmBtnText))
        {
            confirmBtnText.text = param.confirmBtnText;
        }

        if (cancelBtnText != null && !String.IsNullOrEmpty(param.cancelBtnText))
        {
            cancelBtnText.text = param.cancelBtnText;
        }

        // Without a UIDialogBase component on this GameObject, onClose is never called.
        var dialogBase = GetComponent<UIDialogBase>();
        if (dialogBase != null)
        {
            dialogBase.AddCloseEvent(() =>
            {
                param.onClose?.Invoke();
            });
        }
    }

    public struct SetupParam
    {
        public string title;
        public string content;
        public string confirmBtnText;
        public string cancelBtnText;
        public Action onConfirm;
        public Action onClose;
    }
}
