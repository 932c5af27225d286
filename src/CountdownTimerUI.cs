/*
 * Each frame, compares a target DateTime with the local clock, reports the remaining seconds
 * through OnUpdateTime and writes a formatted countdown into the assigned Text components. It
 * fires OnTimeout once when the target is reached. SetupTimer sets the format, target and texts
 * and re-arms the timeout, while UpdateTimerUI swaps only the target. With no target set,
 * OnTimeEmpty fires every frame instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CountdownTimerUI : MonoBehaviour {
    public TimerEvent OnUpdateTime {
        get { return updateTimeEvent; }
        set { updateTimeEvent = value; }
    }
    public TimeoutEvent OnTimeout {
        get { return timeoutEvent; }
        set { timeoutEvent = value; }
    }
    public TimeEmptyEvent OnTimeEmpty {
        get { return timeEmptyEvent; }
        set { timeEmptyEvent = value; }
    }

    [Serializable]
    public class TimerEvent : UnityEvent<double> { }
    [Serializable]
    public class TimeoutEvent : UnityEvent { }
    [Serializable]
    public class TimeEmptyEvent : UnityEvent { }

    [FormerlySerializedAs("OnUpdateTime")] [SerializeField]
    private TimerEvent updateTimeEvent = new TimerEvent();
    [FormerlySerializedAs("OnTimeout")] [SerializeField]
    private TimeoutEvent timeoutEvent = new TimeoutEvent();
    [FormerlySerializedAs("OnTimeEmpty")] [SerializeField]
    private TimeEmptyEvent timeEmptyEvent = new TimeEmptyEvent();
    
    /// <summary>
    /// A null target means no countdown and raises OnTimeEmpty each frame.
    /// </summary>
    DateTime? timer;
    /// <summary>
    /// Latch so OnTimeout fires once per target; every SetupTimer and UpdateTimerUI call clears it.
    /// </summary>
    bool timeout;

    List<Text> timerText;
    string timeOutText;
    string descTime;
    public enum TimerType { Full, Short, Mini, Digital, Digital2, Digital3 }

    TimerType type;

    public void SetupTimer(TimerType type, DateTime? timer, Text text, string timeOutText = null, string descTime = null)
    {
        SetupTimer(type, timer, new List<Text>()
        {
            text
        }, timeOutText, descTime);
    }

    public void SetupTimer(TimerType type, DateTime? timer, List<Text> text, string timeOutText = null, string descTime = null)
    {
        SetupTimer(type, timer);
        timerText = text;
        this.timeOutText = timeOutText;
        this.descTime = descTime;
    }

    /// <summary>
    /// Leaves timerText, timeOutText and descTime as they were, so texts given earlier keep being
    /// updated.
    /// </summary>
    public void SetupTimer(TimerType type, DateTime? timer)
    {
        this.type = type;
        this.timer = timer;
        timeout = false;
    }

    void UpdateTimer(DateTime? timer)
    {
        timeout = false;
        this.timer = timer;
    }

    /// <summary>
    /// Full, Short and Mini break the span into days, hours, minutes and seconds. Digital shows
    /// only the hours within the day, while Digital2 and Digital3 use total hours. Example: 90061
    /// seconds gives 1d in Mini, 01:01:01 in Digital and 25:01:01 in Digital2.
    /// </summary>
    string TimerString(TimerType type, double time)
    {
        TimeSpan t = TimeSpan.FromSeconds(time);

        int d = t.Days;
        int h = t.Hours;
        int m = t.Minutes;
        int s = t.Seconds;
        double total = t.TotalSeconds;

        string result;
        
        // These whole-span values are computed in float, and sec is rounded to the nearest second
        // rather than truncated like the TimeSpan seconds.
        int hours = Mathf.FloorToInt((float)total / 3600);
        int min = Mathf.FloorToInt((float)total % 3600 / 60);
        int sec = Mathf.RoundToInt((float)total % 60);

        switch (type)
        {
            // Shows only the units from the largest non-zero one down, with a unit word after each
            // number.
            case TimerType.Full:
                if (d > 0)
                    result = d + " วัน " + h + " ชั่วโมง " + m + " นาที " + s + " วินาที";
                else if (h > 0)
                    result = h + " ชั่วโมง " + m + " นาที " + s + " วินาที";
                else if (m > 0)
                    result = m + " นาที " + s + " วินาที";
                else
                    result = s + " วินาที";
                break;
            case TimerType.Short:
                if (d > 0)
                    result = d + " วัน " + h + " ชม. " + m + " น. " + s + " วิ.";
                else if (h > 0)
                    result = h + " ชม. " + m + " น. " + s + " วิ.";
                else if (m > 0)
                    result = m + " น. " + s + " วิ.";
                else
                    result = s + " วิ.";
                break;
            // Shows only the largest non-zero unit, so 3700 seconds displays as 1h.
            case TimerType.Mini:
                if (d > 0)
                    result = d + "d";
                else if (h > 0)
                    result = h + "h";
                else if (m > 0)
                    result = m + "m";
                else
                    result = s + "s";
                break;
            case TimerType.Digital:
                result = $"{h:00}:{m:00}:{s:00}";
                break;
            case TimerType.Digital2:
                result = $"{hours:00}:{min:00}:{sec:00}";
                break;
            // Drops the hour field under one hour: 3725 seconds gives 01:02:05, and 125 seconds
            // gives 02:05.
            case TimerType.Digital3:
                if(hours > 0)
                    result = $"{hours:D2}:{min:D2}:{sec:D2}";
                else
                    result = $"{min:D2}:{sec:D2}";
                break;
            default:
                result = "";
                break;
        }

        return result;
    }

    void InprogressAction(double remainingTime)
    {
        // descTime goes before the time, separated by a space.
        if (timerText != null)
            foreach (Text tt in timerText)
                tt.text = $"{descTime} {TimerString(type, remainingTime)}";

    }

    void TimeoutAction()
    {
        timeout = true;

        if (timerText != null)
        {
            foreach (Text tt in timerText)
            {
                // A non-empty timeOutText replaces the time; otherwise the zero-time format is
                // shown, such as 00:00:00 for Digital or 0s for Mini.
                tt.text = $"{descTime} {(!string.IsNullOrEmpty(timeOutText) ? timeOutText : TimerString(type, 0))}";
            }
        }
        OnTimeout?.Invoke();
    }

    public void UpdateTimerUI(DateTime? timer)
    {
        UpdateTimer(timer);
    }

    protected void Update()
    {
        if (timer == null)
        {
            OnTimeEmpty?.Invoke();
            return;
        }
        // DateTime.Now is local time, so the target has to be expressed in local time for this
        // difference to be right.
        double remainingTime = ((DateTime)timer - DateTime.Now).TotalSeconds;
        // This is reported every frame, including zero and negative values after the target has
        // passed.
        OnUpdateTime?.Invoke(remainingTime);

        // Once the target has passed, the text is not touched again until the timeout flag is
        // cleared.
        if (remainingTime > 0)
        {
            InprogressAction(remainingTime);
        }
        else if (!timeout)
        {
            TimeoutAction();
        }
    }
}
