/*
 * Binds the given clear-history action to the clear button, if one is assigned, replacing its
 * earlier listeners.
 */
using System;
using UnityEngine;

public class UISearchHistory : MonoBehaviour
{
    [SerializeField]
    Transform  historyParent, recommendParent;

    [SerializeField]
    ButtonManager clearHistoryBtn;

    public void Setup(Action onClearHistory)
    {
        if (clearHistoryBtn)
        {
            clearHistoryBtn.AddAndReplaceListener(onClearHistory, false);
        }
    }
}
