/*
 * Sets up one checkpoint row with its title, cost as text, an image from the supplied loader and a
 * button, skipping any serialized reference that is not assigned.
 */
using System;
using Dml.Event;
using UnityEngine;

public class UIResetCheckpoint : MonoBehaviour
{
		public struct SetupParam
		{
				public Action<Action<Sprite>> loadImage;
				public int cost;
				public string title;
				public Action onClick;
		}

		[SerializeField] UITextTMP titleText;
		[SerializeField] UIText costText;
		[SerializeField] UIAssetLoading image;
		[SerializeField] ButtonManager button;

		public void Setup(SetupParam param, Action closeDialog)
		{
				if (titleText)
				{
						titleText.SetMessage(param.title);
				}
				if (costText)
				{
						costText.text = param.cost.ToString();
				}
				if (image)
				{
						image.LoadImage(param.loadImage);
				}
				if (button)
				{
						// The row's own action runs before the dialog-closing callback. Replacing
						// rather than adding keeps a single handler if Setup runs again.
						button.AddAndReplaceListener(() =>
						{
								param.onClick?.Invoke();
								closeDialog?.Invoke();
						});
				}
		}
}
