using System;
using UnityEngine;

/// <summary>
/// Opens and closes the novel's message box. The state changes at once and the callback runs when
/// the change is done; the box is shown by scale (closed is zero scale).
/// </summary>
public class ChatTransition : MonoBehaviour
{
    private bool isOpen;

    // Starts closed.
    private void Awake()
    {
        SetOpen(false);
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    /// <summary>
    /// skip is the novel's skip mode, where the box opens with no transition.
    /// </summary>
    public void Open(Action onOpened, bool skip)
    {
        SetOpen(true);
        onOpened?.Invoke();
    }

    /// <summary>
    /// Opens the box, if closed, above the choice list.
    /// </summary>
    public void OpenChoice(Action onOpened)
    {
        SetOpen(true);
        onOpened?.Invoke();
    }

    public void Close(Action onClosed)
    {
        SetOpen(false);
        onClosed?.Invoke();
    }

    private void SetOpen(bool open)
    {
        isOpen = open;
        transform.localScale = open ? Vector3.one : Vector3.zero;
    }
}
