/*
 * Builds a mission list from a mission category: Setup creates one row per mission from a
 * template, wires each row's reward-claim, progress and expiry callbacks back to the mission data,
 * then orders the rows. Update refreshes the remaining-time label every frame from the stored
 * category. Claiming a reward opens a reward dialog whose callback re-sorts the rows, so claimed
 * missions move down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionDialog : UICloseable
{
    /// <summary>
    /// Set in Setup and read every frame by Update and by each row's expiry check; until Setup runs
    /// it is null and Update skips the timer.
    /// </summary>
    private MissionCategory _mission;
    private List<UIMissionDetail> _missionDetails = new List<UIMissionDetail>();

    [Space(5)] 
    [SerializeField] private UIText _remainTimerText;
    [SerializeField] private UIMissionDetail _missionDetailTemplate;
    [SerializeField] private Transform _missionContainer;

    private void Update()
    {
        if (_remainTimerText && _mission != null)
        {
            _remainTimerText.text = _mission.GetRemainTimeText();
        }
    }

    public void Setup(SetupParam param)
    {
        _mission = param.missionCategory;
        _missionDetails.Clear();
        // param.onClosed is registered as a cleanup event, so it runs when the dialog is torn down
        // rather than immediately.
        AddCleanupEvent(() => { param.onClosed?.Invoke(); });
        foreach (var m in param.missionCategory.Missions.Values)
        {
            var missionDetails = Instantiate(_missionDetailTemplate, _missionContainer);
            // Quantities are kept per reward in order, while the id is the sum of all reward ids;
            // the claim callback below uses both.
            var rewardQuantity = m.Reward.Select(x => (ulong)x.Quantity).ToArray();
            var rewardId = m.Reward.Sum(x => x.Id);
            missionDetails.Setup(new UIMissionDetail.SetupParam
            {
                missionId = m.Id,
                rewardId = rewardId,
                description = m.Description,
                currentProgress = m.Progression.Progress,
                targetProgress = m.Progression.Max,
                rewardAmount = rewardQuantity,
                isReceived = m.Received,
                onReceiveReward = id =>
                {
                    bool showDiamondOnly = false;
                    bool showTicketOnly = false;
                    // When the summed id is above 2, the flags come from the first two quantities,
                    // so rewardQuantity needs at least two entries. Otherwise a sum of 0 shows the
                    // diamond detail and a sum of 1 shows the ticket detail; a sum of 2 sets
                    // neither.
                    if (rewardId > 2)
                    {
                        showDiamondOnly = rewardQuantity[0] != 0;
                        showTicketOnly = rewardQuantity[1] != 0;
                    }
                    else
                    {
                        showDiamondOnly = rewardId == 0;
                        showTicketOnly = rewardId == 1;
                    }

                    // The reward dialog's callback re-sorts the rows, so the claimed mission moves
                    // to its new position.
                    param.dialogBuilder.NewRewardReceive(rewardId, () => SortMissionDisplay(), new UIRewardReceive.Config
                    {
                        showDiamondDetail = showDiamondOnly,
                        showTicketDetail = showTicketOnly,
                        addToQueue = false
                    });
                    NetworkHelper.SendReceiveMissionReward((uint)id);
                },
                addProgressUpdateCallback = callback =>
                {
                     m.AddOnUpdateProgress(callback);
                },
                removeProgressUpdateCallback = callback =>
                {
                    m.RemoveOnUpdateProgress(callback);
                },
                isExpired = () => _mission.IsExpired,
                showNoticeExpired = (msg) =>
                {
                    // The dialog closes first, and the expiry notice then opens on its own.
                    DoClose();
                    param.dialogBuilder.NewNoticeDialog(msg);
                },
            });
            _missionDetails.Add(missionDetails);
        }
        SortMissionDisplay();
    }

    private void SortMissionDisplay()
    {
        
        // Completed but unclaimed rows go first and claimed rows go to the end; the comparer
        // returns 0 for every other pair.
        _missionDetails.Sort((a, b) =>
        {
            if (!a.IsCompleted && b.IsCompleted && !b.IsReceived)
                return 1;
            if (a.IsCompleted && !b.IsCompleted && !a.IsReceived)
                return -1;
            if (a.IsReceived && !b.IsReceived)
                return 1;
            if (!a.IsReceived && b.IsReceived)
                return -1;
            return 0;
        });
        // Sorting the list does not move the UI rows, so each row's sibling index is set to match
        // its list position.
        for (int i = 0; i < _missionDetails.Count; i++)
        {
            _missionDetails[i].transform.SetSiblingIndex(i);
        }
    }

    public struct SetupParam
    {
        public MissionCategory missionCategory;
        public Action onClosed;
        public DialogBuilder dialogBuilder;
    }
}
