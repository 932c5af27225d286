/*
 * Keeps a static first-in, first-out queue of UI windows so that only one is shown at a time.
 * AddToQueue hides the new window, files it under a tag, and either shows the next window at once
 * or attaches a UICloseTracker set up with ShowNextUI to an earlier window. ShowNextUI dequeues
 * until it finds a live object, activates it and records it as _current. SetActive pauses or
 * resumes showing, and CloseUI closes or destroys every window filed under a tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UIQueueShow
{
    /// <summary>
    /// Each entry pairs a window with the priority given to AddToQueue, and windows are shown in
    /// dequeue order.
    /// </summary>
    private static Queue<(GameObject, int)> _showQueue = new();
    /// <summary>
    /// Nothing in this class removes entries, so destroyed objects stay in these lists and CloseUI
    /// skips them through its null check.
    /// </summary>
    private static Dictionary<string, List<GameObject>> _uiTagCatalog = new();
    /// <summary>
    /// Unity's overloaded bool test treats a destroyed window here as false, so a destroyed current
    /// window lets the next one show.
    /// </summary>
    private static GameObject _current = null;

    /// <summary>
    /// While false, AddToQueue only queues and chains trackers, and SetActive(true) shows the next
    /// window.
    /// </summary>
    static bool _active = true;

    public static void AddToQueue(GameObject uiObj, Action onEnable = null, int priority = 1, string tag = "")
    {
        if (uiObj == null)
            return;

        _showQueue ??= new();
        _showQueue.Enqueue((uiObj, priority));

        // The default empty tag groups all untagged windows under one key.
        if (_uiTagCatalog.ContainsKey(tag))
        {
            _uiTagCatalog[tag].Add(uiObj);
        }
        else
        {
            _uiTagCatalog.Add(tag, new List<GameObject>() { uiObj });
        }

        Sort();

        if (onEnable != null)
        {
            var enableTracker = uiObj.AddComponent<UIEnableTracker>();
            if (enableTracker != null)
            {
                enableTracker.Setup(onEnable);
            }
        }

        if (uiObj != null)
        {
            // The window stays hidden until ShowNextUI dequeues it.
            uiObj.SetActive(false);
        }

        // Shows directly only when no current window is shown and showing is enabled. Otherwise the next
        // show is chained to a window's close.
        if ((!_current || !_current.activeSelf) && _active)
        {
            ShowNextUI();
        }
        else
        {
            UICloseTracker closeTracker = null;
            // For example, if A is queued and B is then added, tmp is [A, B], so tmp[0] (A) gets
            // the tracker and B is shown after A closes.
            if (_showQueue.Count > 1)
            {
                (GameObject, int)[] tmp = _showQueue.ToArray();
                if (tmp[tmp.Length - 2].Item1.gameObject != null)
                {
                    closeTracker = tmp[tmp.Length - 2].Item1.gameObject.AddComponent<UICloseTracker>();
                }
            }
            else if (_current)
            {
                // Only the new window is queued, so it is chained to the window already on screen.
                closeTracker = _current.AddComponent<UICloseTracker>();
            }
            else
            {
                // With nothing current and showing paused, the tracker goes on the new window
                // itself.
                closeTracker = uiObj.AddComponent<UICloseTracker>();
            }

            if (closeTracker != null)
            {
                closeTracker.Setup(ShowNextUI);
            }
        }

    }

    public static void SetActive(bool active)
    {
        _active = active;
        if (active)
        {
            if (_showQueue != null && _showQueue.Count > 0)
                ShowNextUI();
        }
    }
    private static void ShowNextUI()
    {
        // Destroyed entries are dequeued and skipped, and if every entry is destroyed the queue
        // ends empty.
        while (_showQueue.Count > 0)
        {
            _current = _showQueue.Dequeue().Item1;
            if (_current)
            {
                _current.SetActive(true);
                break;
            }
        }
    }

    static void Sort()
    {
        _showQueue.ToList().Sort((a, b) => a.Item2 - b.Item2);
    }

    public static void CloseUI(string tag)
    {
        if (_uiTagCatalog.ContainsKey(tag))
        {
            foreach (GameObject obj in _uiTagCatalog[tag])
            {
                if (obj)
                {
                    // Active windows that have a CloseUIEvent close through DoClose, and all other
                    // live windows in the tag are destroyed outright.
                    if (obj.gameObject.activeSelf && obj.TryGetComponent(out CloseUIEvent closeEvent))
                    {
                        closeEvent.DoClose();
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(obj);
                    }
                }
            }
        }
    }
}
