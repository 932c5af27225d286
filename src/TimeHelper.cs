/*
 * Saves the current local time under a PlayerPrefs key, reads it back, and checks whether it falls
 * on today's date; GetDiffDate splits the gap between two times into parts.
 */
using System;
using UnityEngine;

public static class TimeHelper
{
    public static void SaveCurrentTime(string key)
    {
        // The round-trip "o" format keeps full precision and the UTC offset, so TryParse can read
        // it back.
        string currentTime = DateTime.Now.ToString("o");
        PlayerPrefs.SetString(key, currentTime);
        PlayerPrefs.Save();
    }

    public static DateTime? LoadSavedTime(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string savedTime = PlayerPrefs.GetString(key);
            // A stored value that fails to parse is treated like a missing key.
            if (DateTime.TryParse(savedTime, out DateTime time))
            {
                return time;
            }
        }
        return null; 
    }

    public static TimeData GetDiffDate(DateTime earlier, DateTime later)
    {
        TimeSpan diff = later - earlier;

        // Days is unbounded while the other fields are remainders; a gap of 26 h 3 m 4 s gives day
        // 1, hour 2, minute 3, second 4.
        TimeData td = new TimeData
        {
            day = (ulong)diff.Days,
            hour = (ulong)diff.Hours,
            minute = (ulong)diff.Minutes,
            second = (ulong)diff.Seconds
        };

        return td;
    }

    public static bool IsCurrentDay(string key)
    {
        DateTime? loadedTime = LoadSavedTime(key);
        return loadedTime.HasValue && IsCurrentDay(loadedTime.Value);        
    }

    public static bool IsCurrentDay(DateTime time)
    {
        DateTime now = DateTime.Now;
        return (time.Date == now.Date);
    }
}
