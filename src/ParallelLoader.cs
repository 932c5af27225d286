/*
 * Runs one action after several callbacks have all fired. Creating a proxy raises the expected
 * count. Each proxy call reports loaded/count, so with two proxies the first call reports 0.5 and
 * the second reports 1.0 and then runs the Wait action.
 */
using System;

public class ParallelLoader
{
    private int count;

    private int loaded;

    private Action actionf;

    public Action<T> NewCallbackProxy<T>(Action<T> action, Action<float> progressCallback = null)
    {
        // Create every proxy before any of them fires, or loaded can reach count too early.
        count++;
        return delegate(T x)
        {
            action(x);
            loaded++;
            progressCallback?.Invoke((float)loaded / (float)count);
            if (loaded == count && actionf != null)
            {
                actionf?.Invoke();
            }
        };
    }

    public void Wait(Action action)
    {
        if (loaded == count)
        {
            action?.Invoke();
        }
        else
        {
            // Only one pending action is kept, and a later Wait replaces it.
            actionf = action;
        }
    }
}
