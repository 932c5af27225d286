// Stand-in for the vendor ad library (Pritaza.Ads) and Google Mobile Ads: no ad ever fills, no reward is earned;
// an interstitial reports its failed show and then closes.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Pritaza.Ads
{
    public enum AdsReady
    {
        Ready,
        NotReady
    }

    public class ShowAdsCallback
    {
        public Action OnOpenAd;
        public Action OnCloseAd;
        public Action OnEarnReward;
        public Action OnSkipReward;
        public Action<string> OnShowFailed;
    }

    public class CustomDataBuilder
    {
        private readonly int serverId;
        private readonly string gameId;
        private readonly string user;
        private readonly string action;

        private CustomDataBuilder(int serverId, string gameId, string user, string action)
        {
            this.serverId = serverId;
            this.gameId = gameId;
            this.user = user;
            this.action = action;
        }

        public static CustomDataBuilder New(int serverId, string gameId, string user, string action) => new CustomDataBuilder(serverId, gameId, user, action);

        public string Build() => JsonConvert.SerializeObject(new { s = serverId, g = gameId, u = user, r = action });
    }

    public class InterstitialAds
    {
        public void ShowInterstitialAds(ShowAdsCallback callback)
        {
            // With no ad, the show fails and the ad closes at once, so the caller goes on.
            EngineLoop.Post(() =>
            {
                callback?.OnShowFailed?.Invoke("no interstitial ad to show");
                callback?.OnCloseAd?.Invoke();
            });
        }
    }

    public class RewardAds
    {
        // The ready state is never Ready: a new listener hears NotReady once, and nothing after.
        public void RegisterRewardAdsReady(Action<AdsReady> onReady)
        {
            EngineLoop.Post(() => onReady?.Invoke(AdsReady.NotReady));
        }

        public void UnregisterRewardAdsReady(Action<AdsReady> onReady)
        {
        }

        public void ShowRewardAds(string customData, ShowAdsCallback callback)
        {
            EngineLoop.Post(() => callback?.OnShowFailed?.Invoke("no reward ad to show"));
        }
    }
}

namespace GoogleMobileAds.Common
{
    public enum AppState
    {
        Foreground
    }
}

namespace GoogleMobileAds.Api
{
    public static class AppStateEventNotifier
    {
        public static event Action<GoogleMobileAds.Common.AppState> AppStateChanged;
    }
}
