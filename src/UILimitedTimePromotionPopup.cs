/*
 * Popup that fills its buttons from the given options and shows a countdown, refreshed every
 * frame, that closes the popup once the end time has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILimitedTimePromotionPopup : CloseUIEvent
{
	public struct ButtonParam
	{
		public Action<Action> OnClicked;

		public string description;

		public string price;

		public int amount;

		public CurrencyType currencyType;
	}

	public struct Param
	{
		public DateTime endTime;

		public ButtonParam[] buttonParams;
	}

	[SerializeField]
	private UIText _timeLeftText;

	[SerializeField]
	private List<UIPopupButton> _buttons;

	private DateTime _endTime;

	public void Setup(Param param)
	{
		_endTime = param.endTime;
		for (int i = 0; i < param.buttonParams.Length; i++)
		{
			// Options beyond the number of serialized buttons are ignored, and buttons beyond the
			// number of options are left untouched.
			if (i >= _buttons.Count)
			{
				break;
			}
			ButtonParam buttonParam = param.buttonParams[i];
			_buttons[i].Setup(new UIPopupButton.Param
			{
				OnClicked = buttonParam.OnClicked,
				amount = buttonParam.amount,
				price = buttonParam.price,
				description = buttonParam.description
			});
		}
	}

	private void Update()
	{
		UpdateTimeLeft();
	}

	private void UpdateTimeLeft()
	{
		// Expiry is checked before the label, so the popup still closes when no countdown text is
		// assigned.
		if (Utility.GetCurrentTime() > _endTime)
		{
			DoClose();
			return;
		}
		if (!_timeLeftText)
		{
			return;
		}
		TimeSpan timeSpan = _endTime - Utility.GetCurrentTime();
		// With a day or more left, e.g. 1 d 3 h 20 m, the label shows days, hours and minutes;
		// with less than a day, e.g. 2 h 5 m 9 s, it shows hours, minutes and seconds.
		if (timeSpan.Days > 0)
		{
			_timeLeftText.text = string.Format("{0} วัน {1} ชั่วโมง {2} นาที", timeSpan.Days.ToString(), timeSpan.Hours.ToString(), timeSpan.Minutes.ToString());
		}
		else
		{
			_timeLeftText.text = string.Format("{0} ชั่วโมง {1} นาที {2} วินาที", timeSpan.Hours.ToString(), timeSpan.Minutes.ToString(), timeSpan.Seconds.ToString());
		}
	}
}
