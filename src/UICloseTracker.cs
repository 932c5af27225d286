/*
 * Runs the action given to Setup when this object is destroyed; a later Setup replaces the earlier
 * action.
 */
using System;
using UnityEngine;

public class UICloseTracker : MonoBehaviour
{
    private Action onClose;

    public void Setup(Action onClose)
    {
        this.onClose = onClose;
    }

    private void OnDestroy()
    {
        onClose?.Invoke();
    }
}
