/*
 * Shows interstitial ads no more often than a cooldown allows and always hands control back
 * through the caller's callback. Setup must run first with the ad object and the cooldown length.
 * Until then, or while the cooldown is running, Show calls the callback at once and shows no ad.
 * The cooldown starts when an ad closes and is stored in shared static time, and debug commands
 * registered in Setup can show an ad, reset the cooldown or report it.
 */
using Pritaza.Ads;
using Dml.Command;
using System;
using UnityEngine;

public static class InterstitialAdsUtility
{
    static bool _initialized = false;
    static InterstitialAds _ads = null;
    static DateTime _lastTrigger;
    static int _cooldownSecond;

    public static void Setup(InterstitialAds interAds, int cooldownSecond)
    {
        _ads = interAds;
        _cooldownSecond = cooldownSecond;
        _initialized = true;
        SetupCommand();
    }

    public static void Show(Action callback)
    {
        if (!CheckAvailable()) {
            callback?.Invoke();
            return;
        }

        // On this path the caller's callback runs only from OnCloseAd, after the cooldown has been
        // started.
        _ads.ShowInterstitialAds(new ShowAdsCallback()
        {
            OnCloseAd = () =>
            {
                Cooldown();
                callback?.Invoke();
            }
        });
    }

    #region Cooldown
    //--------------------------------------------------------------------
    static void Cooldown()
    {
        _lastTrigger = DateTime.Now;
    }

    public static void ResetCooldown()
    {
        // The default DateTime means no ad has closed yet, and CheckCooldown treats that as
        // available.
        _lastTrigger = default;
    }

    static bool CheckAvailable()
    {
        return _initialized && _ads != null && CheckCooldown();
    }

    static bool CheckCooldown()
    {
        if (_lastTrigger == default) return true;

        TimeSpan timeSpan = DateTime.Now - _lastTrigger;

        // The comparison is strict, so with a 60 second cooldown an ad closed exactly 60 seconds
        // ago still blocks the next one. Local time is used.
        return timeSpan.TotalSeconds > _cooldownSecond;
    }
    //--------------------------------------------------------------------
    #endregion

    private static void SetupCommand()
    {
        IGroupCommandRegister group  = CommandManager.Instance.RegisterGroupCommand("Interstitial Ads", "");

        // Passing default gives a null callback, which the ?. calls in Show skip.
        group.RegisterCommand("show_interstitial_ads", "", (_) => Show(default));
        group.RegisterCommand("show_interstitial_ads_reset_cooldown", "", (_) 
            => {
                ResetCooldown();
                Show(default);
            });
        
        group.RegisterCommand("reset_ads_cooldown", "", (_) => ResetCooldown());

        group.RegisterCommand("check_cooldown", "", (_) => 
        {
            if (_lastTrigger == default) {
                Debug.Log("intersitials ads cooldown remain: 0 วิ");
                return;
            }

            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now - _lastTrigger;

            Debug.Log("now: " + now + " last trigger: " + _lastTrigger);
            // The remaining time is rounded to whole seconds; for example, a 60 second cooldown
            // with 45.4 seconds elapsed gives 14.6, which logs as 15.
            Debug.Log("intersitials ads cooldown remain: " + (_cooldownSecond - timeSpan.TotalSeconds <= 0 ? "0 วิ" : Mathf.RoundToInt(_cooldownSecond - (float)timeSpan.TotalSeconds) + " วิ")); 
        });
    }
}
