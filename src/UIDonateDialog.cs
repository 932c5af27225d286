/*
 * Lets the user pick an amount up to param.max and send it. The input field, the clear button,
 * three add buttons (1, 10, 100) and the max button all update _currentValue, which is clamped to
 * 1..max and written back into the field. Confirm closes the dialog and passes the value to send,
 * or reports insufficient currency when the value exceeds max. Each choice is logged through
 * GameFirebase.DonateChoice, and closing raises onClose through the inherited close event.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDonateDialog : UICloseable
{
    [SerializeField] private UIText _maxDiamondText;
    [SerializeField] private InputField _amountInputField;
    [SerializeField] private ButtonManager _inputBlocker;
    [SerializeField] private PageSelecter _confirmBtnSelecter;
    [SerializeField] private ButtonManager _confirmBtn;
    [SerializeField] private ButtonManager _closeField;

    [Header("Set value buttons")] [SerializeField]
    private ButtonManager _clearBtn;

    [SerializeField] private ButtonManager _plusBtn1;
    [SerializeField] private ButtonManager _plusBtn2;
    [SerializeField] private ButtonManager _plusBtn3;
    [SerializeField] private ButtonManager _maxBtn;

    [SerializeField] private int _currentValue;
    private int _btn1Value = 1;
    private int _btn2Value = 10;
    private int _btn3Value = 100;

    public void Setup(SetupParam param)
    {
        AddCloseEvent(new UnityAction(() => { param.onClose?.Invoke(); }));
        if (_closeField)
        {
            _closeField.AddAndReplaceListener(() => { DoClose(); });
        }

        var max = param.max;

        if (_amountInputField)
        {
            _amountInputField.onValueChanged.AddListener(input =>
            {
                if (_confirmBtnSelecter)
                {
                    // Page 1 is shown while the field is empty and page 0 once it holds text;
                    // Setup also starts on page 1.
                    _confirmBtnSelecter.SetSelectPage(String.IsNullOrEmpty(input) ? 1 : 0);
                }

                if (String.IsNullOrEmpty(input))
                {
                    return;
                }

                if (int.TryParse(input, out int convertedValue))
                {
                    // Example: with max 200, typing 500 becomes 200 and typing 0 becomes 1. Text
                    // that does not parse as an int leaves _currentValue unchanged. Either way,
                    // the field is then rewritten with the current value.
                    _currentValue = Math.Clamp(convertedValue, 1, max);
                }
                updateInputText();
            });

            _amountInputField.onEndEdit.AddListener(_ => { GameFirebase.DonateChoice("fill_in"); });
        }

        if (_clearBtn)
        {
            _clearBtn.AddAndReplaceListener(() =>
            {
                clear();
                GameFirebase.DonateChoice("clear");
            });
        }

        Action<int, string> plusBtnFunction = (amount, log) =>
        {
            // Add buttons log "add" followed by the amount, such as add10; the max button logs
            // only max.
            GameFirebase.DonateChoice(log.Equals("add") ? log + amount : log);

            // Example: with max 50 and current 45, adding 10 gives 50 after clamping, while adding
            // 100 reports 100 as insufficient and leaves the value unchanged.
            if (max >= amount)
            {
                _currentValue = Math.Clamp(_currentValue + amount, 1, max);
                updateInputText();
                return;
            }

            param.onInsufficientCurrency?.Invoke(amount);
        };

        if (_plusBtn1)
        {
            _plusBtn1.AddAndReplaceListener(() => plusBtnFunction.Invoke(_btn1Value, "add"));
        }

        if (_plusBtn2)
        {
            _plusBtn2.AddAndReplaceListener(() => plusBtnFunction.Invoke(_btn2Value, "add"));
        }

        if (_plusBtn3)
        {
            _plusBtn3.AddAndReplaceListener(() => plusBtnFunction.Invoke(_btn3Value, "add"));
        }

        if (_maxBtn)
        {
            // When max is 0 or less the button passes 1, which exceeds max and so reports
            // insufficient currency.
            _maxBtn.AddAndReplaceListener(() => plusBtnFunction.Invoke(max > 0 ? max : 1, "max"));
        }

        if (_maxDiamondText)
        {
            _maxDiamondText.text = param.max.ToString();
        }

        if (_confirmBtn)
        {
            _confirmBtn.AddAndReplaceListener(() =>
            {
                if (_currentValue <= param.max)
                {
                    DoClose();
                    param.send.Invoke(_currentValue);
                }
                else
                {
                    param.onInsufficientCurrency?.Invoke(_currentValue);
                }
            });
        }

        if (_confirmBtnSelecter)
        {
            _confirmBtnSelecter.SetSelectPage(1);
        }

        if (_inputBlocker)
        {
            // With nothing to give, the blocker covers the input, and any tap on it reports a
            // shortfall of 1.
            _inputBlocker.gameObject.SetActive(max <= 0);
            _inputBlocker.AddAndReplaceListener(() => { param.onInsufficientCurrency?.Invoke(1); });
        }
    }

    private void clear()
    {
        // Zero is below the clamp range; the next add press lifts it, for example to 10 with the
        // 10 button.
        _currentValue = 0;
        _amountInputField.text = "";
    }

    private void updateInputText()
    {
        if (_amountInputField)
        {
            _amountInputField.text = _currentValue.ToString();
        }
    }


    public struct SetupParam
    {
        public int max;
        public Action<int> send;
        public Action onClose;
        public Action<int> onInsufficientCurrency;
    }
}
