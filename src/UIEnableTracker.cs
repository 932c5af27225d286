/*
 * Invokes the action given to Setup each time this component is enabled; enables that happen
 * before Setup do nothing.
 */
using System;
using UnityEngine;

public class UIEnableTracker : MonoBehaviour
{
    private Action onEnableAction;

    public void Setup(Action onEnable)
    {
        onEnableAction = onEnable;
    }

    private void OnEnable()
    {
        onEnableAction?.Invoke();
    }
}
