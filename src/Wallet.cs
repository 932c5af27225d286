/*
 * Holds the player's diamond and ticket balances, each split into paid, free, story and ads
 * buckets, along with ad tokens and a read-story ad token with a regeneration countdown. The
 * getters sum buckets on demand. While the wallet is locked, the diamond getters and GetAdsToken
 * return 0, but the ticket getters and GetStoryDiamond do not check the lock. Each setter replaces
 * one bucket and then notifies its event. Diamond and ticket events receive the combined
 * GetDiamond or GetTicket value, while story events receive the story id and that story bucket
 * alone. Subscriptions are single-use unless stated otherwise.
 */
using UnityEngine;
using System;

public class Wallet
{    
    private int diamond, diamond_free, diamond_story, diamond_ads,  ticket, ticket_free, ticket_story, ticket_ads, ads_token, adsStoryToken, adsStoryTokenMax;
    /// <summary>
    /// Both values are in milliseconds. The set time comes from Time.time, which counts seconds
    /// since startup, scaled by 1000.
    /// </summary>
    private long adsStoryTokenRegen, adsStoryTokenSetTime;

    private Action<int> onDiamondUpdate, onTicketUpdate,
        onAdsTokenUpdate, onAdsStoryTokenUpdate;
    private Action<ulong, int> onDiamondStoryUpdate, onTicketStoryUpdate;

    /// <summary>
    /// A new wallet starts unlocked because the constructor clears the flag, and after that only
    /// SetLockWallet changes it.
    /// </summary>
    private bool _lock = true;

    public Wallet() { _lock = false; }

    /// <summary>
    /// The total includes the story bucket, which GetDiamond leaves out. For example, with paid 10,
    /// free 5, story 3 and ads 2, the total is 20, GetDiamond gives 17, the non-free value is 10,
    /// and the value including the story bucket is 13.
    /// </summary>
    public int GetTotalDiamond() => _lock == false ? diamond + diamond_free + diamond_story + diamond_ads : 0;

    public int GetDiamond() => _lock == false ? diamond + diamond_free + diamond_ads : 0;

    public int GetNonFreeDiamond() => _lock == false ? diamond : 0;
    public int GetNonFreeDiamondIncludesStoryCurr() => _lock == false ? diamond + diamond_story : 0;

    public int GetFreeDiamond() => _lock == false ? diamond_free : 0;

    public int GetStoryDiamond() => diamond_story;

    public int GetAdsDiamond() => _lock == false ? diamond_ads : 0;

    /// <summary>
    /// Tickets follow the same bucket sums as diamonds, without the lock check.
    /// </summary>
    public int GetTotalTicket() => ticket + ticket_free + ticket_story + ticket_ads;

    public int GetTicket() => ticket + ticket_free + ticket_ads;

    public int GetNonFreeTicket() => ticket;
    public int GetNonFreeTicketIncludesStoryCurr() => ticket + ticket_story;

    public int GetFreeTicket() => ticket_free;
    public int GetStoryTicket() => ticket_story;

    public int GetAdsTicket() => ticket_ads;

    public int GetAdsToken() => _lock == false ? ads_token : 0;

    public int GetAdsReadStoryToken() => adsStoryToken;

    public int GetAdsReadStoryTokenMax() => adsStoryTokenMax;

    /// <summary>
    /// Returns the milliseconds left of the regen period counted from the last SetAdsReadStoryToken
    /// call, and never goes below 0.
    /// </summary>
    public long GetAdsReadRegenTime()
    {
        long now = (long)(Time.time * 1000);
        return (long)Mathf.Max((adsStoryTokenRegen - (now - adsStoryTokenSetTime)), 0);
    }

    /// <summary>
    /// AdsToken and Ads both map to the read-story token count, not to ads_token, and any other
    /// type gives 0.
    /// </summary>
    public int GetCurrency(GameType.CurrencyType currencyType)
    {
        return currencyType switch
        {
            GameType.CurrencyType.Diamond => GetDiamond(),
            GameType.CurrencyType.NonFreeDiamond => GetNonFreeDiamond(),
            GameType.CurrencyType.Ticket => GetTicket(),
            GameType.CurrencyType.AdsToken => GetAdsReadStoryToken(),
            GameType.CurrencyType.Ads => GetAdsReadStoryToken(),
            _ => 0,
        };
    }

    public bool IsLocked() => _lock;

    /// <summary>
    /// The paid, free and ads setters notify with GetDiamond, so subscribers receive 0 while the
    /// wallet is locked.
    /// </summary>
    public void SetDiamond(int amount)
    {
        diamond = amount;
        InvokeOnDiamondUpdate();
    }

    public void SetDiamondFree(int amount)
    {
        diamond_free = amount;
        InvokeOnDiamondUpdate();
    }

    /// <summary>
    /// The story bucket has its own event, carrying the story id and the new story amount, and does
    /// not fire onDiamondUpdate.
    /// </summary>
    public void SetDiamondStory(ulong story_id, int amount)
    {
        diamond_story = amount;
        onDiamondStoryUpdate?.Invoke(story_id, diamond_story);
    }

    public void SetDiamondAds(int amount)
    {
        diamond_ads = amount;
        InvokeOnDiamondUpdate();
    }

    private void InvokeOnDiamondUpdate() => onDiamondUpdate?.Invoke(GetDiamond());

    public void SetTicket(int amount)
    {
        ticket = amount;
        InvokeOnTicketUpdate();
    }

    public void SetTicketFree(int amount)
    {
        ticket_free = amount;
        InvokeOnTicketUpdate();
    }

    public void SetTicketStory(ulong story_id, int amount)
    {
        ticket_story = amount;
        onTicketStoryUpdate?.Invoke(story_id, ticket_story);
    }

    public void SetTicketAds(int amount)
    {
        ticket_ads = amount;
        InvokeOnTicketUpdate();
    }

    public void InvokeOnTicketUpdate() => onTicketUpdate?.Invoke(GetTicket());
    public void SetAdsToken(int amount)
    {
        ads_token = amount;
        onAdsTokenUpdate?.Invoke(ads_token);
    }

    /// <summary>
    /// Recording the set time restarts the countdown that GetAdsReadRegenTime measures.
    /// </summary>
    public void SetAdsReadStoryToken(int token)
    {
        adsStoryToken = token;
        adsStoryTokenSetTime = (long)(Time.time * 1000);
        onAdsStoryTokenUpdate?.Invoke(adsStoryToken);
    }

    /// <summary>
    /// Changing the maximum notifies no one.
    /// </summary>
    public void SetAdsReadStoryTokenMax(int value) => adsStoryTokenMax = value;

    public void SetLockWallet(bool isLock) => _lock = isLock;

    /// <summary>
    /// With singleUse the caller's action is wrapped, and the wrapper removes itself after its
    /// first call.
    /// </summary>
    public void SubscribeOnDiamondUpdate(Action<int> action, bool singleUse = true)
    {
        if (singleUse == false)
        {
            onDiamondUpdate += action;
            return;
        }

        // The wrapper is declared before it is assigned so the lambda can remove itself. Passing
        // the caller's original action to Unsubscribe does not remove this wrapper.
        Action<int> wrapper = null;
        wrapper = (updated_v) =>
        {
            action?.Invoke(updated_v);
            UnsubscribeOnDiamondUpdate(wrapper);
        };
        onDiamondUpdate += wrapper;
    }

    /// <summary>
    /// Removal only matches the exact delegate that was added, which means either an action added
    /// with singleUse false, or the wrapper itself.
    /// </summary>
    public void UnsubscribeOnDiamondUpdate(Action<int> action)
    {
        onDiamondUpdate -= action;
    }

    public void SubscribeOnDiamondStoryUpdate(Action<ulong, int> action, bool singleUse = true)
    {
        if (singleUse == false)
        {
            onDiamondStoryUpdate += action;
            return;
        }

        Action<ulong, int> wrapper = null;
        wrapper = (story_id, update_v) =>
        {
            action?.Invoke(story_id, update_v);
            UnsubscribeOnDiamondStoryUpdate(wrapper);
        };
        onDiamondStoryUpdate += wrapper;
    }

    public void UnsubscribeOnDiamondStoryUpdate(Action<ulong, int> action)
    {
        onDiamondStoryUpdate -= action;
    }

    public void SubscribeOnTicketUpdate(Action<int> action, bool singleUse = true)
    {
        if (singleUse == false)
        {
            onTicketUpdate += action;
            return;
        }

        Action<int> wrapper = null;
        wrapper = (update_v) =>
        {
            action?.Invoke(update_v);
            UnsubscribeOnTicketUpdate(wrapper);
        };
        onTicketUpdate += wrapper;
    }

    public void UnsubscribeOnTicketUpdate(Action<int> action)
    {
        onTicketUpdate -= action;
    }

    public void SubscribeOnTicketStoryUpdate(Action<ulong, int> action, bool singleUse = true)
    {
        if (singleUse == false)
        {
            onTicketStoryUpdate += action;
            return;
        }

        Action<ulong, int> wrapper = null;
        wrapper = (story_id, update_v) =>
        {
            action?.Invoke(story_id, update_v);
            UnsubscribeOnTicketStoryUpdate(wrapper);
        };
        onTicketStoryUpdate += wrapper;
    }

    public void UnsubscribeOnTicketStoryUpdate(Action<ulong, int> action)
    {
        onTicketStoryUpdate -= action;
    }

    public void SubscribeOnAdsTokenUpdate(Action<int> action, bool singleUse = true)
    {
        if (singleUse == false)
        {
            onAdsTokenUpdate += action;
            return;
        }

        Action<int> wrapper = null;
        wrapper = (update_v) =>
        {
            action?.Invoke(update_v);
            UnsubscribeOnAdsTokenUpdate(wrapper);
        };
        onAdsTokenUpdate += wrapper;
    }

    public void UnsubscribeOnAdsTokenUpdate(Action<int> action)
    {
        onAdsTokenUpdate -= action;
    }

    /// <summary>
    /// Assigning replaces any earlier listener, so this event holds at most the last action that
    /// was set.
    /// </summary>
    public void SetOnAdsStoryTokenUpdate(Action<int> action)
    {
        onAdsStoryTokenUpdate = action;
    }

    public void CleanupOnUpdateAdsStoryToken()
    {
        onAdsStoryTokenUpdate = null;
    }

    /// <summary>
    /// Only the read-story token listener is cleared here, and the other events keep their
    /// subscribers.
    /// </summary>
    public void Cleanup()
    {
        CleanupOnUpdateAdsStoryToken();
    }
}
