/*
 * Builds one mission category panel: the title, one detail row per mission, a countdown to the
 * category's expiry and an info button. Setup creates the rows and records them by mission id.
 * UpdateMissionDetail then refreshes rows in place, adds rows for unseen ids, and moves claimed
 * rows to the bottom of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRewardPageMissionCategory : MonoBehaviour
{
    [SerializeField] UITextTMP titleText;
    [SerializeField] UIText remainTimeText;
    [SerializeField] Transform missionParent;
    [SerializeField] UIRewardPageMissionDetail missionTemplate;
    [SerializeField] CountdownTimerUI timer;
    [SerializeField] ButtonManager infoBtn;

    /// <summary>
    /// Keyed by mission id; Dictionary.Add throws on a duplicate id, so Setup must not be called
    /// twice with the same missions.
    /// </summary>
    private Dictionary<int, UIRewardPageMissionDetail> details = new Dictionary<int, UIRewardPageMissionDetail>();

    public void Setup(SetupParam param)
    {
        if (titleText)
        {
            titleText.SetMessage(param.title);
        }

        if (param.missionParams != null)
        {
            foreach (var mission in param.missionParams)
            {
                details.Add(mission.id, CreateMission(mission));
            }
        }

        if (timer)
        {
            // remainTime is in milliseconds counted from now; for example, 3600000 ends the
            // countdown one hour later.
            var targetTime = DateTime.Now.AddMilliseconds(param.remainTime);
            timer.SetupTimer(CountdownTimerUI.TimerType.Full, targetTime, remainTimeText, "", "เหลือเวลาอีก");
            timer.OnTimeout.AddListener(() => param.onExpiredTime?.Invoke());
        }
        
        if (infoBtn)
        {
            infoBtn.AddAndReplaceListener(param.onInfo);
        }
    }

    private UIRewardPageMissionDetail CreateMission(UIRewardPageMissionDetail.SetupParam detail)
    {
        if (!missionTemplate || !missionParent)
        {
            // Returns null without a template or parent, and that null is still stored under the
            // mission id.
            return null;
        }
        
        var instance = Instantiate(missionTemplate, missionParent);
        instance.Setup(detail);

        return instance;
    }

    public void UpdateMissionDetail(UIRewardPageMissionDetail.SetupParam[] datas)
    {
        foreach (var param in datas)
        {
            if (details.TryGetValue(param.id, out var mission))
            {
                mission.Setup(param);
                if (param.isClaimed)
                {
                    // Claimed rows move to the end of the parent's children, placing them after
                    // unclaimed ones.
                    mission.transform.SetAsLastSibling();
                }
            }
            else
            {
                details.Add(param.id, CreateMission(param));
            }
        }
    }

    public struct SetupParam
    {
        public string title;
        public UIRewardPageMissionDetail.SetupParam[] missionParams;
        public long remainTime;
        public Action onExpiredTime;
        public Action onInfo;
    }
}
