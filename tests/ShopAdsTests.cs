/*
 * Checks that failed purchases and unfilled reward videos grant nothing. The first test buys
 * through RemoteIAP, whose store answers with a failure, and follows the loading overlay and the
 * pending flag. The second test registers a reward ad provider on every channel and expects only
 * the no-ad callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopAdsTests : EngineTest
{
    [Fact]
    public void UnpaidPurchaseGrantsNothing()
    {
        // IAPPurchase shows the overlay while the store answers.
        var overlay = AddLoadingOverlay();
        var iap = new RemoteIAP();
        // Purchases start only after the store reports ready.
        StepUntil(() => iap.IsReady);
        var gameState = new GameState();
        gameState.SetBindAccount(0, true);
        int complete = 0, cancel = 0, pending = 0;
        var callback = new Utility.IAPCallback { OnComplete = () => complete++, OnCancel = () => cancel++, OnPending = () => pending++ };
        // As the shop's OnBuyProduct (SceneHome) calls it.
        void Buy() => Utility.IAPPurchase(iap, "diamond_1", gameState.BoundAccount(), new DialogBuilder(null), callback, gameState);

        var log = CaptureErrors();
        Buy();
        Assert.True(overlay.activeSelf);
        StepUntil(() => !iap._PurchasePending);
        // A failed payment calls none of the three callbacks, and the failure shows only in the
        // error log.
        Assert.Equal((0, 0, 0), (complete, cancel, pending));
        Assert.Contains("PurchaseFailedType : Failure", log.ToString());
        Assert.False(overlay.activeSelf);
        // The store is reached again; a second tap while it answers is held back as pending.
        Buy();
        Buy();
        Assert.True(iap._PurchasePending);
        // The count is exactly one: the first of the two calls went to the store and only the
        // second counted as pending.
        Assert.Equal(1, pending);
    }

    [Fact]
    public void UnfilledRewardVideoTakesNoAdPath()
    {
        foreach (RewardAds.AdsChannel channel in Enum.GetValues(typeof(RewardAds.AdsChannel)))
        {
            RewardAds.Setup(channel, new Pritaza.Ads.RewardAds());
        }
        // One frame runs after the providers are set up and before the ad is requested.
        EngineLoop.Step();
        var outcomes = new List<string>();
        VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.EnterStory, new VideoAdsUtility.ShowAdsParam
        {
            action = "enter_story/th/1",
            onStartShowAds = () => outcomes.Add("start"),
            onWatchAdsFinish = () => outcomes.Add("reward"),
            onSkip = () => outcomes.Add("skip"),
            onAdsNotReady = () => outcomes.Add("no ad"),
            onAdsFailed = () => outcomes.Add("failed"),
        });
        // Three frames let the request settle. The only expected outcome is the no-ad path: no
        // start, reward, skip or failure.
        for (int i = 0; i < 3; i++)
        {
            EngineLoop.Step();
        }
        Assert.Equal(new[] { "no ad" }, outcomes);
    }
}
