/*
 * Shows a text bubble placed where the pointer currently is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIFloatingTextBubble : UICloseable
{
	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private TMP_Text text;

	[SerializeField]
	private RectTransform bubble;

	[SerializeField]
	private ButtonManager interactBlocking;

	public void Setup(string message)
	{
		text.text = message;

		if (Pointer.current != null)
		{
			var mousePos = Pointer.current.position.ReadValue();
			// The screen point is converted into the canvas's local space; if there is no pointer,
			// the bubble keeps its previous position.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, mousePos, canvas.worldCamera, out Vector2 position);
			bubble.anchoredPosition = position;
		}
	}
}
