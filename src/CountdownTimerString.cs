/*
 * Factory for string-keyed countdowns: New makes a GameObject that survives scene loads, named
 * CountdownTimer when no name is given, and adds the timer to it.
 */
using UnityEngine;

public class CountdownTimerString : CountdownTimer2<string>
{
    public static CountdownTimerString New(string name = null)
    {
        var obj = new GameObject(name ?? nameof(CountdownTimer));
        DontDestroyOnLoad(obj);
        return obj.AddComponent<CountdownTimerString>();
    }
}
