using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the chat's choice box. While it is open, an empty spacer as tall as the box
/// sits at the end of the chat content, so the last messages can still be scrolled above the box.
/// The open state changes at once; the box is shown by scale (closed is zero scale).
/// </summary>
public class BoxChoiceTransition : MonoBehaviour
{
    private Vector2 size;
    private LayoutElement spacer;
    private bool isOpen;

    // Starts closed.
    private void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    public void SetSize(Vector2 size)
    {
        this.size = size;
        if (transform is RectTransform rect)
        {
            rect.sizeDelta = size;
        }

        if (spacer)
        {
            spacer.preferredHeight = size.y;
        }
    }

    public void DoOpen(Transform spacerContainer, ScrollRect scrollRect, Action onOpened)
    {
        isOpen = true;
        transform.localScale = Vector3.one;

        if (!spacer)
        {
            var spacerObj = new GameObject("ChoiceSpacer", typeof(RectTransform));
            spacerObj.transform.SetParent(spacerContainer, false);
            spacer = spacerObj.AddComponent<LayoutElement>();
        }
        spacer.preferredHeight = size.y;

        // The content grows by the spacer first, then the view goes to the bottom (0 is bottom).
        Canvas.ForceUpdateCanvases();
        if (scrollRect)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }

        onOpened?.Invoke();
    }

    public void DoClose()
    {
        isOpen = false;
        transform.localScale = Vector3.zero;

        if (spacer)
        {
            Destroy(spacer.gameObject);
            spacer = null;
        }
    }
}
