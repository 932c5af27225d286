// Stand-in for the vendor utility scripts in the global namespace: AndroidBackButton, UnityMainThreadDispatcher, DebugLog, WaitForUpdate, DeviceInfo, ThaiFontAdjuster, FindDeepChild.
using System;
using System.Collections.Generic;
using UnityEngine;

// A stack of back-key actions. AddAction gives an index that stays valid until that action is removed.
public static class AndroidBackButton
{
    public class BackAction
    {
        public Action Action;
        public bool RemoveFromQueue;
    }

    private static readonly List<(int index, BackAction action)> actions = new List<(int, BackAction)>();
    private static int nextIndex;
    private static bool enabled = true;

    public static int AddAction(BackAction action)
    {
        int index = nextIndex++;
        actions.Add((index, action));
        return index;
    }

    // An index that is no longer queued (or -1) is ignored.
    public static void RemoveAction(int index)
    {
        actions.RemoveAll(entry => entry.index == index);
    }

    public static void RemoveAction()
    {
        if (actions.Count > 0)
        {
            actions.RemoveAt(actions.Count - 1);
        }
    }

    // Runs the newest action, taking it off the stack first when it asks to be removed.
    public static void InvokeAction()
    {
        if (!enabled || actions.Count == 0)
        {
            return;
        }
        var top = actions[actions.Count - 1];
        if (top.action.RemoveFromQueue)
        {
            RemoveAction(top.index);
        }
        top.action.Action?.Invoke();
    }

    public static void SetEnableAndroidBack(bool enable)
    {
        enabled = enable;
    }
}

public class UnityMainThreadDispatcher
{
    private static readonly UnityMainThreadDispatcher instance = new UnityMainThreadDispatcher();

    public static UnityMainThreadDispatcher Instance() => instance;

    // Safe from any thread: the action runs on the frame loop at the start of the next frame.
    public void Enqueue(Action action) => EngineLoop.Post(action);
}

// Switches for the app's own log output: one master switch and one per log type.
public static class DebugLog
{
    public enum LogType
    {
        CHAT,
        NETWORK,
    }

    private static bool enableLog = true;
    private static readonly HashSet<LogType> enabledTypes = new HashSet<LogType>();

    public static void SetEnableLog(bool enable)
    {
        enableLog = enable;
    }

    public static bool IsEnableLogType(LogType type) => enableLog && enabledTypes.Contains(type);

    public static void SetEnableLogType(LogType type, bool enable)
    {
        if (enable)
        {
            enabledTypes.Add(type);
        }
        else
        {
            enabledTypes.Remove(type);
        }
    }
}

// Waits one frame: done once the next frame has started.
public class WaitForUpdate : CustomYieldInstruction
{
    private volatile bool done;

    public WaitForUpdate()
    {
        EngineLoop.Post(() => done = true);
    }

    public override bool keepWaiting => !done;
}

public static class DeviceInfo
{
    public static string GetInfo(string userId) =>
        $"User ID: {userId}\nOS: {SystemInfo.operatingSystem}\nDevice: {SystemInfo.deviceModel}\nApp version: {Application.version}";
}

// Thai glyph positioning is the text renderer's work; the text itself is returned unchanged.
public static class ThaiFontAdjuster
{
    public static string Adjust(string text) => text;
}

public static class TransformDeepChildExtension
{
    // Breadth-first search of the descendants for the first one with that name.
    public static Transform FindDeepChild(this Transform parent, string name)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(parent);
        while (queue.Count > 0)
        {
            var current = queue.Dequeue();
            foreach (Transform child in current)
            {
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
}
