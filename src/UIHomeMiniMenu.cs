/*
 * A home-screen mini button with a notice badge; Setup binds its click handler and badge state,
 * and skips any part whose object is unassigned.
 */
using System;
using UnityEngine;

public class UIHomeMiniMenu : MonoBehaviour {
    [SerializeField] private GameObject _notice;
    [SerializeField] private ButtonManager _button;

    public void Setup(bool showNotice, Action onClick) {
        if (_button) {
            _button.AddAndReplaceListener(onClick);
        }

        SetActiveNotice(showNotice);
    }

    public void SetActiveNotice(bool active) {
        if (_notice) {
            _notice.SetActive(active);
        }
    }
}
