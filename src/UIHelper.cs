/*
 * Small RectTransform and component helpers that return the given object so calls can be chained.
 */
using UnityEngine;

public static class UIHelper
{
	public static CloseUIEvent GetCloseUIEvent(GameObject gameObject)
	{
		var child = gameObject.GetComponent<CloseUIEvent>();
		if (child)
		{
			return child;
		}
		// Only the object itself is searched, not its children.
		throw new MissingComponentException(nameof(CloseUIEvent));
	}

	public static GameObject SetUIAllStretch(GameObject gameObject)
	{
		var rectTransform = gameObject.GetComponent<RectTransform>();
		// Anchors that stretch over the parent fill it only when sizeDelta is zero, because
		// sizeDelta is left as it is.
		rectTransform.anchorMin = new Vector2(0, 0);
		rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
		rectTransform.anchoredPosition = new Vector2(0, 0);
		return gameObject;
	}

	public static GameObject SetUIWidth(GameObject gameObject, float w)
	{
		var rectTransform = gameObject.GetComponent<RectTransform>();
		// Under stretched horizontal anchors, this x value is added to the parent's width rather
		// than being an absolute width.
		rectTransform.sizeDelta = new Vector2(w, rectTransform.sizeDelta.y);
		return gameObject;
	}
}
