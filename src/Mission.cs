/*
 * Holds one mission received from the server: id, description, rewards, an action parsed from
 * text, completed and received flags, and a MissionProgression. For a time mission, the
 * progression stores the remaining amount, and a completion time is estimated from it once at
 * construction. UpdateProgression applies a change and notifies subscribers with the clamped
 * progress. UpdateStatus overwrites the two flags, and the change callback is not raised for it.
 */
using System;
using System.Collections.Generic;

public class Mission
{
	public class MissionReward
	{
		public int Id { get; private set; }
		public int Quantity { get; private set; }

		public MissionReward(ulong id, ulong quantity)
		{
			// Both values are cast from ulong to int unchecked.
			Id = (int)id;
			Quantity = (int)quantity;
		}
	}

	public enum MissionKeyword
	{
		CompleteEpisode,
		CountTime,
		UseTicket,
		UseTicketOrAds,
		WatchAds,
		Login
	}

	public enum MissionAction
	{
		None = -1,
		Story,
		Shop,
		Ads,
		Ads_Here,
	}

	/// <summary>
	/// Reward ids not listed here have no image; e.g. id 3 gives -1 and id 4 gives 6.
	/// </summary>
	static Dictionary<int, int> RewardImageIndex = new Dictionary<int, int>()
	{
		{ 0, 0 },
		{ 1, 1 },
		{ 2, 2 },
		{ 4, 6 }
	};

	public static int GetRewardImageIndex(int rewardId)
	{
		int result;
		if (RewardImageIndex.TryGetValue(rewardId, out result))
			return result;
		else
			return -1;
	}

	private Action<int> _onUpdate;

	public int Id { get; private set; }
	public bool IsTimeProgress { get; private set; }
	public DateTime? EstimateCompleteTime { get; private set; }
	public MissionProgression Progression { get; private set; }
	public string Description { get; private set; }
	public bool Completed { get; private set; }
	public bool Received { get; private set; }
	public MissionReward[] Reward { get; private set; }
	public MissionAction Action { get; private set; }

	public Mission(int id, int currentProgress, int maxProgress, bool isTime, string desc, RewardData[] reward, bool received, string action)
	{
		Id = id;
		Description = desc;
		Progression = new MissionProgression(currentProgress, maxProgress, isTime);
		// Rewards are copied into new MissionReward objects.
		Reward = new MissionReward[reward.Length];
		for (int i = 0; i < reward.Length; ++i)
		{
			var rew = reward[i];
			Reward[i] = new MissionReward(rew.reward_id, rew.quantity);
		}
		Received = received;
		// Matching ignores case, e.g. "shop" gives Shop; text that names no member makes
		// Enum.Parse throw.
		Action = (MissionAction)Enum.Parse(typeof(MissionAction), action, true);

		// Judged on the raw arguments, not on the clamped progression, e.g. 5 of 5 is completed.
		Completed = currentProgress >= maxProgress;
		IsTimeProgress = isTime;

		if (isTime)
		{
			// Progress holds the remaining time here, treated as milliseconds; with current 15000
			// and max 60000 the estimate is 45 s from now. It is not updated later.
			EstimateCompleteTime = DateTime.Now.AddMilliseconds(Progression.Progress);
		}
	}

	public void AddOnUpdateProgress(Action<int> action)
	{
		_onUpdate += action;
	}

	public void RemoveOnUpdateProgress(Action<int> action)
	{
		_onUpdate -= action;
	}

	public void UpdateProgression(int progress)
	{
		Progression.UpdateProgress(progress);
		// Subscribers receive the progress after clamping, not the raw amount.
		_onUpdate?.Invoke(Progression.Progress);
	}

	public void UpdateStatus(bool completed, bool received)
	{
		Completed = completed;
		Received = received;
	}
}
