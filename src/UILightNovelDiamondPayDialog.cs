/*
 * Shows a diamond payment confirmation with a filled-in title; confirming runs the caller's action
 * and then closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILightNovelDiamondPayDialog : CloseUIEvent
{
	[SerializeField]
	private UIText _titleText;

	[SerializeField]
	private UIText _diamondAmountText;

	[SerializeField]
	private ButtonManager _confirmButton;

	private string _titleTemplate;

	public void Setup(string title, int diamondAmount, Action onConfirm)
	{
		if (_diamondAmountText)
		{
			_diamondAmountText.text = diamondAmount.ToString();
		}
		if (_confirmButton)
		{
			_confirmButton.AddAndReplaceListener(delegate
			{
				onConfirm?.Invoke();
				DoClose();
			});
		}
		if (_titleText)
		{
			// The label's authored text is cached on the first call, so later calls still find the
			// {title} placeholder.
			if (_titleTemplate == null)
			{
				_titleTemplate = _titleText.text;
			}
			_titleText.text = _titleTemplate.Replace("{title}", title);
		}
	}
}
