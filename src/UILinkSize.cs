/*
 * Copies another RectTransform's width and height onto this object every frame, on the axes
 * chosen. When a LayoutElement is present the size goes in as its preferred size for a parent
 * layout to apply; otherwise this RectTransform is resized directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILinkSize : MonoBehaviour
{
	[SerializeField]
	private bool _linkWidth = true;
	[SerializeField]
	private bool _linkHeight = true;
	[SerializeField]
	private RectTransform _linkedUI;

	private LayoutElement _layout;
	private RectTransform _rectTransform;

	private void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();

		_layout = GetComponent<LayoutElement>();
	}

	private void Update()
	{
		// The LayoutElement is checked first, so with both present the RectTransform is never
		// resized here.
		if (_layout)
		{
			if (_linkWidth) _layout.preferredWidth = _linkedUI.rect.width;
			if (_linkHeight) _layout.preferredHeight = _linkedUI.rect.height;
		}
		else if (_rectTransform)
		{
			// Rect is a struct, so the size is applied through the RectTransform itself.
			if (_linkWidth) _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _linkedUI.rect.width);
			if (_linkHeight) _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _linkedUI.rect.height);
		}
		
	}
}
