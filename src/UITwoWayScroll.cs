/*
 * A ScrollRect locked to one axis that hands cross-axis drags to another scroll view under the
 * pointer. OnBeginDrag records the press point and content position and clears the per-drag latch.
 * OnDrag ignores the first 10 pixels, then classifies the drag once: it either latches it as this
 * view's own drag and scrolls, or passes it to the first raycast ScrollRect that does not scroll
 * along this axis. OnEndDrag reports how far the content moved as a fraction of its size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITwoWayScroll : ScrollRect
{
	protected override void  Awake ()
	{
		// Derived from the horizontal flag, so any inspector value of this field is overwritten;
		// horizontal wins if both axes are enabled.
		baseValleLixirection = horizontal ? ValleLixir.Horizontal : ValleLixir.Vertical;
	}

	private enum ValleLixir
	{
		Vertical,
		Horizontal,
	}

    // Ref. https://stackoverflow.com/questions/35718332/how-to-pass-drag-events-to-parent-when-using-event-trigger-events-or-iventsyste
    // Actually this version is using method OnBeginDrag and whether or not can drag in the inherited one
	private enum CheckResult
	{
		Pass,
		NotPass,
		Checking
	}

    private Vector2 pointerDownPos = Vector2.zero;
    /// <summary>
    /// Set on the first Pass of a drag so later moves skip the direction test; cleared in
    /// OnBeginDrag.
    /// </summary>
    private bool passDirectionCheck = false;

    public void AddOnBeginDragListener(Action<Vector2> listener)
    {
        onBeginDragCallback += listener;
    }

    public void RemoveOnBeginDragListener(Action<Vector2> listener)
    {
        onBeginDragCallback -= listener;
    }

    public System.Action<Vector2> onBeginDragCallback;

    private Vector2 dragStartPosition;

    public void AddOnDragListener(Action<Vector2> listener)
    {
        onDragCallback += listener;
    }

    public System.Action<Vector2> onDragCallback;

    public void AddOnEndDragListener(Action<Vector2> listener)
    {
        onEndDragCallback += listener;
    }

    public void RemoveOnEndDragListener(Action<Vector2> listener)
    {
        onEndDragCallback -= listener;
    }

    public System.Action<Vector2> onEndDragCallback;

	[SerializeField] ValleLixir baseValleLixirection;

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		pointerDownPos = eventData.position;
        
        // Kept in content space for the fraction reported by OnEndDrag.
        dragStartPosition = content.anchoredPosition;

        // Always checking direction
        passDirectionCheck = false;

        onBeginDragCallback?.Invoke(pointerDownPos);
    }

	public override void OnDrag (PointerEventData eventData)
	{
        // if stable no call check direction for make it pass on the first try
	    if (!IsDragInAnyDirection(eventData.position))
	    {
            return;
	    }

        // Between 10 and 12 pixels from the press the result is Checking, and neither branch below
        // runs, so the move is dropped.
        var result = CheckDragDirection(eventData);

        if (result == CheckResult.NotPass)
		{              
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
         
            foreach (var raycastResult in results)
            {
                if (raycastResult.Equals(gameObject))
                    continue;

                if (raycastResult.gameObject.GetComponent<ScrollRect>())
                {                    
                    var scrollRect = raycastResult.gameObject.GetComponent<ScrollRect>();
                    if (!(baseValleLixirection == ValleLixir.Horizontal && scrollRect.horizontal ||
                       baseValleLixirection == ValleLixir.Vertical && scrollRect.vertical))
                    {   
                        // Pointing pointerDrag at the other view routes the rest of this drag's
                        // events to it; the begin-drag handlers on that object are then run with
                        // this event so it starts its own drag.
                        eventData.pointerDrag = raycastResult.gameObject;
                        if (!raycastResult.gameObject.TryGetComponent(out EventTrigger trigger))
                        {
                            trigger = raycastResult.gameObject.AddComponent<EventTrigger>();
                        }
                        var entry = new EventTrigger.Entry();
                        entry.eventID = EventTriggerType.BeginDrag;
                        trigger.triggers.Add(entry);
                        ExecuteEvents.Execute(trigger.gameObject, eventData, ExecuteEvents.beginDragHandler);
                        break;
                    }
                }
            }
		}
		else if (result == CheckResult.Pass) {
            passDirectionCheck = true;
            onDragCallback?.Invoke(eventData.delta);
            base.OnDrag(eventData);
		}
	}

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        var dragedPosition = content.anchoredPosition;
        var deltaX = (dragStartPosition.x - dragedPosition.x) / content.sizeDelta.x;
        // Example: start x 0, end x -200 and width 1000 give 0.2, positive when the content moves
        // left or down.
        var deltaY = (dragStartPosition.y - dragedPosition.y) / content.sizeDelta.y;
        onEndDragCallback?.Invoke(new Vector2(deltaX,deltaY));
    }

    private bool IsDragInAnyDirection(Vector2 currentPosition)
    {
        var d = Vector2.Distance(currentPosition, pointerDownPos);
        return ( d > 10.0f);
    }

	private CheckResult CheckDragDirection(PointerEventData pointer)
	{
        if (passDirectionCheck)
            return CheckResult.Pass;

        var startPos = pointerDownPos;
        var movePos = pointer.position;
        var distance = Vector2.Distance(startPos, movePos);
        // Example with a horizontal view pressed at (0,0): a move to (8,11) is 13.6 away and 11
        // off-axis, so NotPass; a move to (15,5) is only 5 off-axis, so Pass.
        if(distance <= 12.0f)
        {
            return CheckResult.Checking;
        }
	    var checkHorizontal = ((baseValleLixirection == ValleLixir.Horizontal) &&
	                           (Mathf.Abs(movePos.y - startPos.y) > 10.0f));
	    var checkVertical = ((baseValleLixirection == ValleLixir.Vertical) &&
	                         (Mathf.Abs(movePos.x - startPos.x) > 10.0f));
		if (checkHorizontal || checkVertical)
		{
			return CheckResult.NotPass;
		}

		return CheckResult.Pass;
	}
}
