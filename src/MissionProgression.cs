/*
 * Holds mission progress clamped to 0 through Max. For time missions it stores the remaining
 * amount, max minus progress.
 */
using System;
using UnityEngine;

public class MissionProgression
{
	public int Progress { get; private set; }
	public int Max { get; }

	public MissionProgression(int progress, int max, bool isTimeProgression)
	{
		if (isTimeProgression)
			Progress = Mathf.Clamp(max - progress, 0, max);
		else
			Progress = Mathf.Clamp(progress, 0, max);

		Max = max;
	}

	public void UpdateProgress(int amount)
	{
		// E.g. progress 8, max 10, amount 5 gives 10; negative amounts stop at 0.
		Progress = Mathf.Clamp((Progress + amount), 0, Max);
	}
}
