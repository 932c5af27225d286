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
		// A LayoutElement takes priority; the copied size then reaches the layout as preferred
		// values.
		if (_layout)
		{
			if (_linkWidth) _layout.preferredWidth = _linkedUI.rect.width;
			if (_linkHeight) _layout.preferredHeight = _linkedUI.rect.height;
		}
		else if (_rectTransform)
		{
			// Rect is a struct, so Set changes only a copy and the RectTransform size stays the
			// same.
			_rectTransform.rect.Set(_rectTransform.rect.x, _rectTransform.rect.y, _linkedUI.rect.width, _linkedUI.rect.height);
		}
		
	}
}
