/*
 * Popup showing the daily login reward slots and the time until reset. Setup fills each slot from
 * its SlotParam, marking it available or already checked from the index lists, and binds the close
 * and info buttons. It also starts a once-per-second countdown that reports back through
 * onUpdateTime and calls onCountFinished at zero. Stamp plays a slot's check-in animation and then
 * reveals its reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pritaza.UIKit;
using UnityEngine;

public class UIDailyLogin : UICloseable
{
    /// <summary>
    /// Passed to callbacks as an int: 0, 1 and 2 in declaration order.
    /// </summary>
    public enum SlotRewardType
    {
        Diamond,
        Ticket,
        TicketAndDiamond,
    }

    [SerializeField]
    private UIDailyLoginRewardSlot[] _slots;
    [SerializeField]
    private ButtonManager _infoButton;
    [SerializeField]
    private ButtonManager _closeArea;

    [SerializeField]
    private UIText _resetTimeLeftText;


    public UIDailyLoginRewardSlot GetSlot(int index)
    {
        if (index < 0 || index >= _slots.Length)
            return null;

        return _slots[index];
    }

    public struct Param
    {
        public List<SlotParam> slotParams;
        public int currentIndex;
        public List<ulong> availableIndex;
        public long dailyTimeLeft;
        public Action<long> onUpdateTime;
        public Action onCountFinished;
    }

    public struct SlotParam
    {
        public string day;
        public SlotRewardType rewardType;
        public int amount;
        public Action<int> onReceiveReward;
        public Action onCheckIn;
    }

    long _dailyTimeLeft;
    int _currentIndex;
    Action<long> onUpdateTime;
    public void Setup(Param param, bool isCheckedIn, Action onInfo, Action onClose)
    {
        if (param.slotParams != null)
        {
            for (var i = 0; i < param.slotParams.Count; i++)
            {

                // Stops at the shorter of the slot array and the parameter list, so extra params
                // are ignored.
                if (i >= _slots.Length || param.slotParams.Count <= i)
                    break;

                var slotParam = param.slotParams[i];
                var slot = _slots[i];

                // availableIndex must be non-null. Example: currentIndex 2 with availableIndex [1]
                // marks slot 1 available, slots 0 and 2 checked, and slot 3 neither.
                var isAvailable = param.availableIndex.Count > 0 && param.availableIndex.Contains((ulong)i);
                var hasChecked = i <= param.currentIndex && !param.availableIndex.Contains((ulong)i);

                slot.Setup(slotParam.day, (int)slotParam.rewardType, slotParam.amount, isAvailable, hasChecked, slotParam.onCheckIn, () =>
                {
                    slotParam.onReceiveReward?.Invoke((int)slotParam.rewardType);
                });
            }
        }

        _currentIndex = param.currentIndex;

        if (_closeArea)
        {
            _closeArea.AddAndReplaceListener(() =>
            {
                // Uses the isCheckedIn value passed to Setup, so taps outside do nothing until a
                // later Setup reports a check-in.
                if (isCheckedIn)
                    DoClose();
            });
        }
        if (_infoButton)
        {
            _infoButton.AddAndReplaceListener(onInfo);
        }

        _dailyTimeLeft = param.dailyTimeLeft;

        disableBackAction = false;
        SetupBackAction();

        // The coroutine first calls onUpdateTime only after a one-second wait, so assigning it
        // below is still in time.
        StartCoroutine(UpdateResetTime(param.onCountFinished));

        AddCleanupEvent(() => { onClose?.Invoke(); });

        onUpdateTime = param.onUpdateTime;
    }

    public void Stamp(int index, float delay, float delayAfterFinished, Action onAnimationFinish)
    {
        if (index < 0 || index >= _slots.Length)
            return;

        _slots[index].Stamp(delay, () =>
        {
            StartCoroutine(DelayBeforeExecuteOnFinished(delayAfterFinished, () =>
                   {
                       _slots[index].ShowReceiveReward();
                       onAnimationFinish?.Invoke();
                   }));
        });
    }

    /// <summary>
    /// Waits for the next physics step, then for a delay scaled by Time.timeScale.
    /// </summary>
    private IEnumerator DelayBeforeExecuteOnFinished(float delay, Action onFinished)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(delay);
        onFinished?.Invoke();
    }

    private IEnumerator UpdateResetTime(Action onFinish)
    {
        while (_dailyTimeLeft > 0)
        {
            // Converts milliseconds to whole hours, minutes and seconds; for example, 3725400 ms
            // shows 1, 2 and 5.
            var timeLeftInSecond = _dailyTimeLeft / 1000;
            var hourLeft = timeLeftInSecond / 60 / 60;
            var minLeft = (timeLeftInSecond / 60) % 60;
            var secLeft = ((timeLeftInSecond % 60)) % 60;

            if (_resetTimeLeftText)
                _resetTimeLeftText.text = $"{hourLeft} ชั่วโมง {minLeft} นาที {secLeft} วินาที";

            // This wait is scaled, so the countdown slows or pauses with Time.timeScale.
            yield return new WaitForSeconds(1f);
            _dailyTimeLeft -= 1000;
            onUpdateTime?.Invoke(_dailyTimeLeft);
        }

        if (_resetTimeLeftText)
            _resetTimeLeftText.text = $"0 ชั่วโมง 0 นาที 0 วินาที";

        // Also reached when the time left starts at zero or below, which skips the loop.
        onFinish?.Invoke();
    }
}
