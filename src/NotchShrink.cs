/*
 * Shrinks a RectTransform's height by the screen's top and bottom safe-area insets. Pixel insets
 * are converted to canvas units with the canvas-to-screen height ratio, and the rect is then moved
 * away from the trimmed edges.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class NotchShrink : MonoBehaviour
{

	[SerializeField] private bool top;
	[SerializeField] private bool bottom;

	void Start()
	{

		if (!top && !bottom) return;

		var canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect;
		// E.g. canvas height 1920 on a 960-pixel screen gives 2, so a 44-pixel inset becomes 88
		// units.
		var ratio = canvas.height / Screen.height;

		RectTransform trans = GetComponent<RectTransform>();

		float deltaHeight = 0;
		Rect safe = SafeArea.GetSafeArea();
		var heightTop = (Screen.height - safe.yMax) * ratio;
		var heightBot = safe.yMin * ratio;

		if (top)
		{
			deltaHeight += heightTop;
		}

		if (bottom)
		{
			deltaHeight += heightBot;
		}


		// A negative sizeDelta makes the rect smaller than its anchors by the combined insets.
		trans.sizeDelta = new Vector2(trans.sizeDelta.x, -deltaHeight);

		if (top && bottom)
		{
			// With both edges trimmed, it is shifted by half their difference; e.g. top 88 and
			// bottom 40 give -24.
			trans.anchoredPosition = new Vector2(trans.anchoredPosition.x, (heightBot - heightTop) / 2.0f);
		}
		else
		{
			if (top)
			{
				trans.anchoredPosition = new Vector2(trans.anchoredPosition.x, -heightTop);
			}
			else
			{
				trans.anchoredPosition = new Vector2(trans.anchoredPosition.x, heightBot);
			}
		}
	}
}
