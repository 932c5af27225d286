/*
 * Fills a report window: Setup puts its canvas on the Window sorting layer, shows the info text
 * and wires the copy and contact buttons to the caller's actions.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Dml.Event;

public class UIReport : CloseUIEvent
{
		public struct Param
		{
				public string Info;
				public Action OnCopyToClipboard;
				public Action OnContactUs;
		}

		[SerializeField] Text info;
		[SerializeField] ButtonManager copyToClipboard;
		[SerializeField] ButtonManager contactUs;

		public void Setup(Param param)
		{
				Utility.SetSortingLayer(GetComponent<Canvas>(), Utility.SortingLayers.Window);

				if (info != null)
				{
						info.text = param.Info;
				}

				if (copyToClipboard != null)
				{
						// Null-conditional invocation lets a caller leave either action unset
						// without the click throwing.
						copyToClipboard.AddListener(() => { param.OnCopyToClipboard?.Invoke(); });
				}

				if (contactUs != null)
				{
						contactUs.AddListener(() => { param.OnContactUs?.Invoke(); });
				}
		}
}
