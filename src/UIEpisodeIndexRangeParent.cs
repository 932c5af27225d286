/*
 * Rebuilds a row of episode-range buttons by cloning a template and keeps exactly one of them
 * highlighted. A click both moves the highlight and reports the range's index to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEpisodeIndexRangeParent : MonoBehaviour
{
	public struct EpisodeRange
	{
		public int min;
		public int max;
	}

	[SerializeField]
	private UIEpisodeRange childTemplate;
	private UIEpisodeRange currentSelectedRange;

	public void Setup(List<EpisodeRange> ranges, int currentSelected, Action<int> onClick)
	{
		if (childTemplate == null)
		{
			return;
		}
		Transform parent = childTemplate.transform.parent;
		// DestroyImmediate lowers childCount at once, which lets this loop end; it strips every
		// child except index 0.
		while (parent != null && parent.childCount > 1)
		{
			DestroyImmediate(parent.GetChild(parent.childCount - 1).gameObject);
		}

		for (int i = 0; i < ranges.Count; i++)
		{
			var child = Instantiate(childTemplate, parent);
			int thisIndex = i;
			if (child != null)
			{
				child.gameObject.SetActive(true);
				var r = ranges[i];
				child.Setup(r.min, r.max, delegate
				{
					SelectEpisodeRange(child);
					onClick?.Invoke(thisIndex);
				});
				// If currentSelected is outside the list, every range is left deselected.
				if (i == currentSelected)
				{
					SelectEpisodeRange(child);	
				}
				else
				{
					child.Deselect();
				}
			}
		}
	}

	private void SelectEpisodeRange(UIEpisodeRange selecting)
	{
		// Unity's == treats a destroyed object as null, so a range that a rebuild destroyed is
		// skipped here.
		if (currentSelectedRange != null)
		{
			currentSelectedRange.Deselect();
		}
		selecting.Select();
		currentSelectedRange = selecting;
	}
}
