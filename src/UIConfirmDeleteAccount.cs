/*
 * Asks the user to retype their id before an account is deleted. When the input field is assigned,
 * the confirm button compares its text with userId and raises exactly one of onComplete, onEmpty
 * or onError, closing the dialog in every case.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmDeleteAccount : CloseUIEvent
{
    [SerializeField] private Text userIdText = null;
    [SerializeField] private InputField inputField = null;
    [SerializeField] private ButtonManager confirm = null;

    public void Setup(string userIdText, string userId, Action onComplete, Action onEmpty, Action onError)
    {
        if (this.userIdText != null)
        {
            this.userIdText.text = userIdText;
        }

        if (confirm != null)
        {
            confirm.AddListener(() =>
            {
                if (inputField != null)
                {
                    // The comparison is exact and case-sensitive; with no input field assigned,
                    // pressing confirm does nothing.
                    if (inputField.text.Equals(userId))
                    {
                        onComplete?.Invoke();
                        DoClose();
                        return;
                    }

                    if (String.IsNullOrEmpty(inputField.text))
                    {
                        onEmpty?.Invoke();
                        DoClose();
                        return;
                    }
                    
                    if (!inputField.text.Equals(userId))
                    {
                        onError?.Invoke();
                        DoClose();
                    }
                }
            });
        }
    }
}
