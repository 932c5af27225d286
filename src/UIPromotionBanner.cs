/*
 * A home banner that counts down to an end time every frame. It hides itself once that time has
 * passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPromotionBanner : UIHomeBanner
{
    [Header("Banners")]
    [Space(5)]
    [SerializeField] UIText[] _timeLeftTexts;
    /// <summary>
    /// Left at default(DateTime) until SetEndTime is called, and while it stays there no countdown
    /// runs.
    /// </summary>
    DateTime _endTime;

    void Update()
    {
        UpdateEndTime();
    }

    public void SetEndTime(DateTime endTime)
    {
        _endTime = endTime;
    }

    void UpdateEndTime()
    {
        if (_endTime == default)
            return;

        if (Utility.GetCurrentTime() > _endTime)
        {
            // Deactivating the object also stops Update, so the countdown ends here.
            gameObject.SetActive(false);
            return;
        }

        foreach (var timeLeftText in _timeLeftTexts)
        {
            if (!timeLeftText)
                return;

            if (!timeLeftText.gameObject.activeSelf)
                return;

            // For example, 1 day 3 h 20 m 5 s is shown as days, hours and minutes, while 2 h 5 m 9
            // s drops days and adds seconds.
            var timeLeft = _endTime - Utility.GetCurrentTime();

            if (timeLeft.Days > 0)
                timeLeftText.text =
                    $"{timeLeft.Days.ToString()} วัน {timeLeft.Hours.ToString()} ชั่วโมง {timeLeft.Minutes.ToString()} นาที";
            else
                timeLeftText.text =
                    $"{timeLeft.Hours.ToString()} ชั่วโมง {timeLeft.Minutes.ToString()} นาที {timeLeft.Seconds.ToString()} วินาที";
        }
    }
}
