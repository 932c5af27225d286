/*
 * Error dialog that shows a message; its confirm button runs the callback and then closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFetalError : CloseUIEvent
{
	[SerializeField]
	private Text content;

	[SerializeField]
	private ButtonManager confirm;

	public void Setup(string content, System.Action callback = null)
	{
		if (this.content != null)
		{
			this.content.text = content;
		}
		if (confirm != null)
		{
			confirm.AddListener(delegate
			{
				callback?.Invoke();
				DoClose();
			});
		}
	}
}
