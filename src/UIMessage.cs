/*
 * Message list entry that shows text and a date, colours each part by whether the message is new,
 * and selects the icon page for its type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour
{
	public enum Type
	{
		IAP,
		Gift,
		Reward
	}

	/// <summary>
	/// Type holds a UIMessage.Type value as an int: 0 is IAP, 1 is Gift and 2 is Reward.
	/// </summary>
	public struct Param
	{
		public int Type;

		public string Message;

		public string Date;

		public bool NewMessage;
	}

	[SerializeField]
	private Text message;

	[SerializeField]
	private Text date;

	[SerializeField]
	private Pritaza.UIKit.PageSelecter type;

	[SerializeField]
	private Image background;

	[SerializeField]
	private Image[] typeImgs;

	/// <summary>
	/// Each visual part has one colour for new messages and another for all other messages.
	/// </summary>
	[SerializeField]
	private Color newMSGBGColor;

	[SerializeField]
	private Color oldMSGBGColor;

	[SerializeField]
	private Color newMSGTypeColor;

	[SerializeField]
	private Color oldMSGTypeColor;

	[SerializeField]
	private Color newMSGTextColor;

	[SerializeField]
	private Color oldMSGTextColor;

	[SerializeField]
	private Color newMSGDateColor;

	[SerializeField]
	private Color oldMSGDateColor;

	public void Setup(Param param)
	{
		if (message != null)
		{
			message.text = param.Message;
			message.color = (param.NewMessage ? newMSGTextColor : oldMSGTextColor);
		}
		if (date != null)
		{
			date.text = param.Date;
			date.color = (param.NewMessage ? newMSGDateColor : oldMSGDateColor);
		}
		if (typeImgs != null)
		{
			foreach (Image image in typeImgs)
			{
				image.color = (param.NewMessage ? newMSGTypeColor : oldMSGTypeColor);
			}
		}
		if (background != null)
		{
			background.color = (param.NewMessage ? newMSGBGColor : oldMSGBGColor);
		}
		// The enum value is used directly as the selecter's page index, so the type pages must
		// follow the IAP, Gift, Reward order.
		SetTypePage((Type)param.Type);
	}

	private void SetTypePage(Type type)
	{
		if (this.type != null)
		{
			this.type.SetSelectPage((int)type);
		}
	}
}
