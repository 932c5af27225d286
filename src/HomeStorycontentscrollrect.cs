/*
 * Extends ScrollRect so subscribers hear when a drag begins and ends, through Action delegates
 * invoked after the base handlers. During a drag, whenever the pointer has moved since the last
 * check, the vertical normalized position is capped at 1. Start seeds `lastScrollPosition` with
 * normalizedPosition, but OnDrag overwrites it with pointer screen coordinates, so after the first
 * movement it is compared in screen space. `isScrolling` is set by OnBeginDrag and cleared by
 * OnEndDrag, so the clamp only runs between the two.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class HomeStoryContentScrollRect : ScrollRect
{
    Vector2 lastScrollPosition;
    bool isScrolling;
    bool isEnableDynamic = true;
    Action onBeginDrag;
    Action onEndDrag;

    public void SubscribeOnBeginDrag(Action action)
    {
        onBeginDrag += action;
    }

    public void UnsubscribeOnBeginDrag(Action action)
    {
        onBeginDrag -= action;
    }

    public void SubscribeOnEndDrag(Action action)
    {
        onEndDrag += action;
    }

    public void UnsubscribeOnEndDrag(Action action)
    {
        onEndDrag -= action;
    }

    protected override void Start()
    {
        lastScrollPosition = normalizedPosition;
    }

    public void SetEnableDynamicChange(bool value)
    {
        isEnableDynamic = value;
    }

    public override void OnDrag(PointerEventData data)
    {
        base.OnDrag(data);

        if (!isScrolling)
        {
            return;
        }
        // The position comes from the Input System's current pointer rather than from the event
        // data.
        var inputPos = Pointer.current.position.ReadValue();
        if (inputPos - lastScrollPosition == Vector2.zero)
        {
            return;
        }

        lastScrollPosition = inputPos;
        // Only overshoot past the top is removed: y = 1.2 becomes 1, while values below 0 are left
        // unchanged.
        normalizedPosition = new Vector2(normalizedPosition.x, normalizedPosition.y > 1 ? 1 : normalizedPosition.y);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        isScrolling = true;
        onBeginDrag?.Invoke();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        isScrolling = false;
        onEndDrag?.Invoke();
    }
}
