/*
 * Static front for reward ads, split by channel. Setup records one ad object per channel.
 * SetupRewardAdsPayload stores the server, game and user data that Show sends with each ad. Show
 * plays the ad and mutes the mixer's music and sound while it is open. IsReady follows the
 * readiness reports from every registered ad object.
 */
using System;
using System.Collections.Generic;
using Pritaza.Ads;
using UnityEngine;
using UnityEngine.Audio;

public static class RewardAds
{
	public enum AdsChannel
	{
		Default,
		EnterStory,
		AdsToken
	}

	[Serializable]
	private class DataPayload
	{
		public int s;

		public string v;

		public string r;

		public string g;

		public string u;
	}

	private static DataPayload payload;

	private static Dictionary<AdsChannel, Pritaza.Ads.RewardAds> rewardAdsByChannel;

	public static bool IsReady { get; private set; }

	public static void Setup(AdsChannel channel, Pritaza.Ads.RewardAds ads)
	{
		if (rewardAdsByChannel == null)
		{
			rewardAdsByChannel = new Dictionary<AdsChannel, Pritaza.Ads.RewardAds>();
		}
		// The first registration for a channel wins, and later calls for that channel are ignored,
		// even with different ads.
		if (!rewardAdsByChannel.ContainsKey(channel))
		{
			// All channels report to the same OnReady, so IsReady reflects whichever ad object
			// reported last.
			ads?.RegisterRewardAdsReady(OnReady);
			rewardAdsByChannel.Add(channel, ads);
		}
	}

	public static void RegisterRewardAdsReady(AdsChannel channel, Action<AdsReady> action)
	{
		// An unknown channel, or one set up with null ads, is ignored.
		if (rewardAdsByChannel.TryGetValue(channel, out var value) && value != null)
		{
			value.RegisterRewardAdsReady(action);
		}
	}

	public static void UnregisterRewardAdsReady(AdsChannel placement, Action<AdsReady> action)
	{
		if (rewardAdsByChannel.TryGetValue(placement, out var value) && value != null)
		{
			value.UnregisterRewardAdsReady(action);
		}
	}

	public static void SetupRewardAdsPayload(int server_id, string version, string game_id, string user)
	{
		payload = new DataPayload
		{
			s = server_id,
			v = version,
			r = "none",
			g = game_id,
			u = user
		};
	}

	private static void OnReady(AdsReady ready)
	{
		IsReady = ready == AdsReady.Ready;
	}

	public static void Show(AdsChannel adsChannel, Action onFinished = null, Action onStarted = null, Action onClosed = null, Action onSkipped = null, Action<string> onFailed = null, string action = "none")
	{
		// An unregistered channel throws. A channel set up with null ads counts as an instant
		// success and calls onFinished.
		if (!rewardAdsByChannel.TryGetValue(adsChannel, out var value))
		{
			throw new Exception("Ads channel " + adsChannel.ToString() + " not setup yet.");
		}
		if (value == null)
		{
			onFinished?.Invoke();
			return;
		}
		// Without a payload the ad is not shown and no callback runs.
		if (payload == null)
		{
			Debug.LogWarning("VideoAdsHelper: Must setup data payload for reward ads first");
			return;
		}
		// The shared payload keeps the action of the latest Show.
		payload.r = action;
		AudioMixer mixer = SoundController.Mixer;
		// Volumes are read before showing so OnCloseAd can restore them after OnOpenAd drops both
		// to -80 dB, the mixer's floor.
		mixer.GetFloat("MusicVolume", out var currentMusicVolume);
		mixer.GetFloat("SoundVolume", out var currentSoundVolume);
		// Cleared here, and it turns true again only when an ad object reports Ready.
		IsReady = false;
		value.ShowRewardAds(CustomDataBuilder.New(payload.s, payload.g, payload.u, action).Build(), new ShowAdsCallback
		{
			OnShowFailed = delegate(string message)
			{
				Debug.LogWarning("RewardAds vdo show failed: " + message);
				onFailed?.Invoke(message);
			},
			OnSkipReward = delegate
			{
				Debug.Log("<color=green>RewardAds vdo skipped</color>");
				onSkipped?.Invoke();
			},
			OnEarnReward = delegate
			{
				Debug.Log("<color=green>RewardAds vdo completed</color>");
				onFinished?.Invoke();
			},
			OnOpenAd = delegate
			{
				mixer.SetFloat("MusicVolume", -80f);
				mixer.SetFloat("SoundVolume", -80f);
				onStarted?.Invoke();
			},
			OnCloseAd = delegate
			{
				mixer.SetFloat("MusicVolume", currentMusicVolume);
				mixer.SetFloat("SoundVolume", currentSoundVolume);
				onClosed?.Invoke();
			}
		});
	}
}
