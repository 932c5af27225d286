using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class NotchExpand : MonoBehaviour
{

	public enum Mode { Top, Bottom }
	public enum SetTarget { Flexible, Prefered }

	[SerializeField] private Mode mode;
	[SerializeField] private SetTarget target;

	void Start()
	{
		var canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect;
		// Converts screen pixels to canvas units. For example, a 1920-unit canvas on a 2400 px
		// screen gives a ratio of 0.8.
		var ratio = canvas.height / Screen.height;

		RectTransform trans = GetComponent<RectTransform>();
		Rect safe = SafeArea.GetSafeArea();
		switch (mode)
		{
			case Mode.Top:
				// The safe area's origin is the bottom-left corner, so the top inset is what lies
				// above yMax and yMin is the bottom inset. Either inset can be 0.
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, (Screen.height - safe.yMax) * ratio);
				break;

			case Mode.Bottom:
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, safe.yMin * ratio);
				break;
		}

		LayoutElement ele = GetComponent<LayoutElement>();
		if (ele)
		{
			if (target == SetTarget.Flexible)
				ele.flexibleHeight = trans.sizeDelta.y;
			else
				ele.preferredHeight = trans.sizeDelta.y;
		}
	}
}
