/*
 * Dialog whose delete button runs the supplied onDeleteAccount action and then closes through
 * DoClose; if that button is not assigned, Setup does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDeleteAccountDialog : CloseUIEvent
{
    [SerializeField] private ButtonManager deleteAccount = null;

    public void Setup(Action onDeleteAccount)
    {
        if (deleteAccount != null)
        {
            deleteAccount.AddListener(() =>
            {
                onDeleteAccount?.Invoke();
                DoClose();
            });
        }
    }
}
