/*
 * Runs the given completion callback when the pre-consent screen's single button is pressed.
 */
using System;
using UnityEngine;

public class UIPreConsentScreen : MonoBehaviour
{
    [SerializeField] private ButtonManager button;

    public void Setup(Action onComplete)
    {
        if (button != null)
        {
            button.AddListener(onComplete, false);
        }
    }
}
