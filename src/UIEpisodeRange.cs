/*
 * Fills one episode-range button with its label and click handler, and flips its page selecter
 * between the selected and deselected looks.
 */
using System;
using TMPro;
using UnityEngine;

public class UIEpisodeRange : MonoBehaviour
{
	[SerializeField]
	private ButtonManager buttonManager;

	[SerializeField]
	private TMP_Text[] rangeText;

	[SerializeField]
	private Pritaza.UIKit.PageSelecter pageSelecter;

	public void Setup(int min, int max, Action onClick)
	{
		if (rangeText != null)
		{
			foreach (var textComp in rangeText) {
				// The same label is written to every text component in the array.
				textComp.text = $"ตอนที่ {min} - {max}";
			}
		}
		if (buttonManager != null)
		{
			// Replacing the listener means a repeated Setup leaves only the newest handler.
			buttonManager.AddAndReplaceListener(onClick);
		}
	}

	public void Select()
	{
		if (pageSelecter == null)
		{
			return;
		}
		// selected page
		pageSelecter.SetSelectPage(1);
	}

	public void Deselect()
	{
		if (pageSelecter == null)
		{
			return;
		}
		// deselected page
		pageSelecter.SetSelectPage(0);
	}
}
