using UnityEngine;

public class CountdownTimerUint : CountdownTimer2<uint>
{
    public static CountdownTimerUint New(string name = null)
    {
        // The default name comes from nameof(CountdownTimer); the object survives scene loads
        // until Cleanup is called.
        var obj = new GameObject(name ?? nameof(CountdownTimer));
        DontDestroyOnLoad(obj);
        return obj.AddComponent<CountdownTimerUint>();
    }
}
