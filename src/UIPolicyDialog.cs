/*
 * Sets up a terms and policy dialog whose confirm button runs the caller's callback, closes the
 * dialog and logs the confirmation, while closing the dialog any other way quits the application.
 */
using System;
using gameindy;
using UnityEngine;

public class UIPolicyDialog : CloseUIEvent
{
    [SerializeField] private ButtonManager terms;
    [SerializeField] private ButtonManager policy;
    [SerializeField] private ButtonManager confirm;

    public void Setup(Action onTerms, Action onPolicy, Action onConfirm)
    {
        if (terms != null)
        {
            terms.AddListener(() =>
            {
                onTerms?.Invoke();
            });
        }

        if (policy != null)
        {
            policy.AddListener(() =>
            {
                onPolicy?.Invoke();
            });
        }

        if (confirm != null)
        {
            confirm.AddListener(() =>
            {
                onConfirm?.Invoke();
                // The dialog is closed before the confirmation is logged.
                DoClose();

                GameFirebase.TermOfServiceConfirm();
            });
        }

        // The quit-on-close event is attached only when a UIDialogBase sits on the same object;
        // without one, closing does not quit.
        var dialog = GetComponent<UIDialogBase>();
        if (dialog != null)
        {
            dialog.AddCloseEvent(() =>
            {
                Application.Quit();
                DoClose();
            });
        }
    }
}
