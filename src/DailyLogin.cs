/*
 * Keeps the daily check-in state received from the server and drives the popup that shows it. The
 * constructor copies a SetupParam. OpenPopup brings the remaining reset time up to date, asks the
 * caller-supplied opener for a UIDailyLogin and passes that time in through GetUIParam. The popup
 * reports each tick back so the stored time stays current. CheckIn sends its request through
 * NetworkHelper, and CheckinSuccess then stamps the open popup or grants the reward directly
 * before notifying subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dml.Universal.DailyLogin;
using UnityEngine;
using Slot = Dml.Universal.DailyLogin.Slot;

public class DailyLogin
{
    private System.Action<Action<UIDailyLogin>> _openPopup;
    public DailyLoginRewardData[] _rewards { get; private set; }
    public int _currentIndex { get; private set; }
    public List<ulong> AvailableRewards { get; private set; }
    public bool _isCheckedIn { get; private set; }
    public UIDailyLogin ui { get; private set; }
    public bool isPopupShowing { get; private set; }

    /// <summary>
    /// Milliseconds until the daily reset, as of _time.
    /// </summary>
    public long dailyTimeLeft { get; private set; }
    public void RemoveAvailableReward(int rewardIndex)
    {
        // Removes only the first matching entry, and nothing happens when the index is absent. The
        // same list object is handed to the popup as availableIndex, so the popup sees the
        // removal.
        var index = AvailableRewards.FindIndex(x => x == (uint)rewardIndex);
        if (index > -1)
        {
            AvailableRewards.RemoveAt(index);
        }
    }
    private Action _onInfo;
    private DateTime _time;
    private List<UIDailyLogin.SlotParam> _slotParams = new List<UIDailyLogin.SlotParam>();
    public DailyLogin(SetupParam param)
    {
        _rewards = param.rewards;
        _currentIndex = param.currentIndex;
        _openPopup = param.openPopup;
        _isCheckedIn = param.isCheckedIn;
        _slotParams = param.slotParams;
        _onInfo = param.onInfo;
        // Copied into a list so entries can be removed later.
        AvailableRewards = param.availableReward.ToList();
        dailyTimeLeft = param.dailyTimeLeft;
        _time = DateTime.Now;

        // Creates the key with 0 on first run and leaves an existing value alone.
        string adsKey = "daily_login_banner_in_shop";
        if (!PlayerPrefs.HasKey(adsKey))
        {
            PlayerPrefs.SetInt(adsKey, 0);
        }
    }

    public UIDailyLogin.Param GetUIParam()
    {
        return new UIDailyLogin.Param
        {
            slotParams = _slotParams,
            currentIndex = _currentIndex,
            availableIndex = AvailableRewards,
            dailyTimeLeft = dailyTimeLeft,
            onUpdateTime = left =>
            {
                // Resets _time with each tick, so OpenPopup later subtracts only the time elapsed
                // since this update.
                dailyTimeLeft = left;
                _time = DateTime.Now;
            },
            onCountFinished = () =>
            {
                // When the countdown ends, fresh daily login data is requested.
                NetworkHelper.SendRequestDailyLoginData();
            }
        };
    }
    private System.Action<int> onLoginSuccess;
    public void SubscribeOnLoginSuccess(Action<int> action)
    {
        onLoginSuccess += action;
    }

    public void UnsubscribeOnLoginSuccess(Action<int> action)
    {
        onLoginSuccess -= action;
    }

    public void CheckIn()
    {
        NetworkHelper.SendCheckin();
    }

    public void OpenPopup(bool checkIsCheckedIn = false)
    {
        // && binds before ||, so this returns when a popup is already held, or when asked to skip
        // a day that is already checked in.
        if (checkIsCheckedIn && _isCheckedIn || ui)
            return;
        // Brings the stored time current: with 60000 ms stored, opening 5 s later leaves 55000 ms.
        dailyTimeLeft -= (long)(DateTime.Now - _time).TotalMilliseconds;
        _time = DateTime.Now;
        _openPopup?.Invoke(ui =>
        {
            isPopupShowing = true;
            // The close callback clears isPopupShowing, but ui itself stays assigned.
            ui.Setup(GetUIParam(), _isCheckedIn, _onInfo, () =>
            {
                isPopupShowing = false;
            });
            this.ui = ui;
        });
    }

    public void CheckinSuccess(int index, Action onAnimationFinish = null)
    {
        Debug.Log("[test] checkin success: " + index);
        _isCheckedIn = true;

        if (ui)
        {
            // With the popup open, the reward appears after the stamp animation and a 1-second
            // pause. Otherwise the slot's reward callback runs at once with its reward type, and
            // out-of-range indexes grant nothing.
            ui.Stamp(index, 0f, 1f, onAnimationFinish);
        }
        else
        {
            if (index >= 0 && index < _slotParams.Count)
            {
                var slotParam = _slotParams[index];
                slotParam.onReceiveReward?.Invoke((int)slotParam.rewardType);
            }
        }

        GameFirebase.DailyLoginSuccess();
        onLoginSuccess?.Invoke(index);
    }

    public void ClosePopup()
    {
        if (ui)
            ui.DoClose();
    }

    public void ReceiveAvailableReward()
    {
        if (AvailableRewards == null)
            return;

        var amount = AvailableRewards.Count;
    }

    /// <summary>
    /// Constructor input; availableReward must be non-null, because the constructor converts it
    /// with ToList.
    /// </summary>
    public struct SetupParam
    {
        public DailyLoginRewardData[] rewards;
        public int currentIndex;
        public Action<Action<UIDailyLogin>> openPopup;
        public bool isCheckedIn;
        public long dailyTimeLeft;
        public List<UIDailyLogin.SlotParam> slotParams;
        public Action onInfo;
        public ulong[] availableReward;
    }
}
