/*
 * Groups missions under a category name and counts down that category's remaining time. The
 * constructor starts a once-per-second coroutine on MonoBehaviourHelper.Instance, so that instance
 * must exist, and sets IsExpired once the countdown reaches zero. Missions are kept by id. Adding
 * a mission whose id is already present applies its values to the stored mission instead of
 * replacing it. Remaining time is exposed in milliseconds and as display text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MissionCategory
{
	private Dictionary<string, string> NameDict = new Dictionary<string, string>()
	{
		{ "daily", "รายวัน" },
		{ "weekly", "รายสัปดาห์" },
		{ "monthly", "รายเดือน" }
	};

	private int _remainTime;

	public string Name { get; private set; }
	public string GetCategoryName()
	{
		string result;
		// Names without an entry are shown as they are.
		if (NameDict.TryGetValue(Name, out result))
			return result;
		else
			return Name;
	}
	public Dictionary<int, Mission> Missions { get; private set; }

	public bool IsExpired { get; private set; }

	/// <summary>
	/// remainTime is in seconds; the category counts it down on MonoBehaviourHelper and is expired
	/// at 0.
	/// </summary>
	public MissionCategory(string name, int remainTime)
	{
		Name = name;
		_remainTime = remainTime;
		Missions = new Dictionary<int, Mission>();
		MonoBehaviourHelper.Instance.StartCoroutine(CountdownTimer());
	}

	public bool HaveNotReceiveCompletedMission()
	{
		return Missions.Values.Any(m => m.Completed && !m.Received);
	}

	public void AddMission(Mission mission)
	{
		if (Missions.ContainsKey(mission.Id))
		{
			// The new object is discarded; its Progress is passed to UpdateMission as an increment
			// and added to the stored progress.
			UpdateMission(mission.Id, mission.Progression.Progress, mission.Completed, mission.Received);
			return;
		}

		Missions.Add(mission.Id, mission);
	}

	public void UpdateMission(int mission_id, int update_amount, bool completed, bool received)
	{
		if (!Missions.ContainsKey(mission_id))
			return;

		// The amount is added and clamped by MissionProgression; the flags are then overwritten.
		Missions[mission_id].UpdateProgression(update_amount);
		Missions[mission_id].UpdateStatus(completed, received);
	}

	System.Collections.IEnumerator CountdownTimer()
	{
		while (_remainTime > 0)
		{
			// The first decrement happens before any wait; a start value of 3 gives 2, 1, 0 and
			// sets IsExpired after three one-second waits.
			_remainTime--;

			yield return new WaitForSeconds(1f);
		}

		IsExpired = true;
	}

	public long GetRemainTime()
	{
		return _remainTime * 1000L;
	}

	public string GetRemainTimeText()
	{
		// Zero or negative time shows a placeholder instead of a clock.
		if (_remainTime <= 0)
		{
			return "--";
		}

		var hours = _remainTime / 3600;
		var minutes = (_remainTime % 3600) / 60;
		var seconds = (_remainTime % 60);

		string timeString;

		// More than 24 hours switches to days, hours and minutes; e.g. 90061 s gives 1 day 1 hour
		// 1 minute. Exactly 86400 s stays as 24:00:00.
		if (hours > 24)
		{
			int days = hours / 24;
			hours = hours % 24;
			timeString = string.Format("{0}วัน {1}ชั่วโมง {2}นาที", days.ToString(), hours.ToString(), minutes.ToString());
		}
		else
		{
			// E.g. 3725 s gives 01:02:05.
			timeString = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
		}

		return timeString;
	}

}
