/*
 * Wraps RewardAds.Show so callers pass one struct of optional callbacks. When ads are not ready,
 * it calls onAdsNotReady and returns without showing anything. Otherwise each outcome is routed to
 * its matching field, and null fields are skipped.
 */
using System;
using UnityEngine;

public static class VideoAdsUtility
{
    /// <summary>
    /// Any callback may be left null; only the ones that are set will run.
    /// </summary>
    public struct ShowAdsParam
    {
        public string action;
        public Action onStartShowAds;
        public Action onWatchAdsFinish;
        public Action onSkip;
        public Action onAdsNotReady;
        public Action onAdsNotSupport;
        public Action onAdsFailed;
    }

    public static void ShowVideoAds(RewardAds.AdsChannel channel, ShowAdsParam param)
    {
        if (!RewardAds.IsReady)
        {
            Debug.LogWarning("Reward ads not ready");
            param.onAdsNotReady?.Invoke();
            return;
        }

        RewardAds.Show(channel,
            onFinished: () => { param.onWatchAdsFinish?.Invoke(); },
            onStarted: () => { param.onStartShowAds?.Invoke(); },
            onSkipped: () => { param.onSkip?.Invoke(); },
            onFailed: (string message) =>
            {
                // The failure message is only logged and is not passed to onAdsFailed.
                param.onAdsFailed?.Invoke();
                Debug.LogWarning("[Ads] - show ads failed. msg:" + message);
            },
            action: param.action);
    }
}
