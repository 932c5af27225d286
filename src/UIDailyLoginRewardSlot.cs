/*
 * Drives one daily-login reward cell. Setup fills the day label, reward image and amounts, wires
 * the claim button and shows the slot's state, and Stamp later applies the stamped state after a
 * delay. Slot state is a page of _slotSelecter: 0 is available, 1 is unavailable and 2 is stamped.
 */
using Pritaza.UIKit;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyLoginRewardSlot : MonoBehaviour
{
    [SerializeField] UIText _dayText;
    [SerializeField] PageSelecter _imageSelecter;
    [SerializeField] UIText[] _amountTexts;
    [SerializeField] PageSelecter _slotSelecter;
    [SerializeField] Animator _stampAnim;
    [SerializeField] ButtonManager _button;

    Action _showReceiveReward;
    Action _onClick;
    public bool isStamped { get; private set; }

    public void Setup(string day, int imageSelectIndex, int amount, bool available, bool stamped, Action onClick, Action showReceiveReward)
    {
        if (_dayText)
            _dayText.text = day;

        if (_imageSelecter)
        {
            _imageSelecter.SetSelectPage(imageSelectIndex);
        }

        if (_amountTexts?.Length > 0)
        {
            foreach (var amountText in _amountTexts)
            {
                amountText.text = "x " + amount;
            }
        }

        if (_button)
        {
            // The button is clickable only for a slot that is available and not yet stamped, and a
            // click disables it after running onClick.
            _button.Interatable(!stamped && available);
            _button.AddAndReplaceListener(() =>
            {
                onClick?.Invoke();
                _button.Interatable(false);
            });
        }

        _showReceiveReward = showReceiveReward;
        // isStamped is set right away so callers can read it before the coroutine applies the
        // visual state.
        isStamped = stamped;
        StartCoroutine(SetActiveStampObj(stamped, available));
    }

    public void Stamp(float delay, Action onFinished)
    {
        StartCoroutine(SetActiveStampObj(true, false, delay, onFinished));
    }

    IEnumerator SetActiveStampObj(bool stamped, bool available, float delayBeforeStart = 0, Action onFinished = null)
    {
        // Without a slot selector the coroutine ends here, so isStamped is not updated and
        // onFinished is not invoked.
        if (!_slotSelecter)
            yield break;

        yield return new WaitForSeconds(delayBeforeStart);
        // Stamped takes precedence over available; for example, stamped false with available true
        // selects page 0.
        _slotSelecter.SetSelectPage(stamped ? 2 : (available ? 0 : 1));
        isStamped = stamped;

        if (_stampAnim)
        {
            StartCoroutine(DoActionOnAnimationFinish(_stampAnim, onFinished));
        }
        else
        {
            onFinished?.Invoke();
        }
    }

    IEnumerator DoActionOnAnimationFinish(Animator anim, Action onFinished)
    {
        yield return new WaitWhile(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.99f);
        onFinished?.Invoke();
    }

    public void ShowReceiveReward()
    {
        _showReceiveReward?.Invoke();
    }

    public void SetActiveSlot(bool active, bool showGrayBlocking)
    {
        // Page 1 is shown only for an inactive slot with showGrayBlocking, and every other
        // combination shows page 0.
        if (_slotSelecter)
            _slotSelecter.SetSelectPage(!active && showGrayBlocking ? 1 : 0);
    }
}
