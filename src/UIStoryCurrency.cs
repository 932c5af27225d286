/*
 * Shows a story's diamond and ticket balances, their unit labels, icons and info buttons. Setup
 * fills everything from one SetupParam, and the Set* methods later change a single amount or icon
 * without touching the rest. Every serialized reference is null-checked, so any of them may be
 * left unassigned in the scene.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryCurrency : MonoBehaviour
{
    public struct SetupParam
    {
        public int DiamondAmount;
        public string DiamondUnit;
        public System.Action OnDiamondInfo;
        public bool ShowTicket;
        public int TicketAmount;
        public string TicketUnit;
        public System.Action OnTicketInfo;
    }

    [SerializeField]
    private UnityEngine.UI.Image _diamondImage;

    [SerializeField]
    private TMPro.TMP_Text _diamondAmountText;

    [SerializeField]
    private TMPro.TMP_Text _diamondUnitText;

    [SerializeField]
    private ButtonManager _diamondInfo;

    [SerializeField]
    private UnityEngine.UI.Image _ticketImage;

    [SerializeField]
    private TMPro.TMP_Text _ticketAmountText;

    [SerializeField]
    private TMPro.TMP_Text _ticketUnitText;

    [SerializeField]
    private ButtonManager _ticketInfo;

    #region Setup

    public void Setup(SetupParam param)
    {
        // Amounts are written whatever ShowTicket is, so the ticket text holds a value even while
        // it is hidden.
        SetTicketValue(param.TicketAmount);
        SetDiamondValue(param.DiamondAmount);

        if (_ticketAmountText)
        {
            _ticketAmountText.gameObject.SetActive(param.ShowTicket);
        }

        if (_ticketImage)
        {
            // Hides the icon's parent object rather than the image alone, so everything else under
            // that parent is hidden with it.
            _ticketImage.transform.parent.gameObject.SetActive(param.ShowTicket);
        }

        if (_diamondUnitText)
        {
            // A null or empty unit falls back to a fixed default label, and the ticket unit below
            // does the same.
            _diamondUnitText.text = string.IsNullOrEmpty(param.DiamondUnit) ? "เพชรสำหรับเรื่องนี้" : param.DiamondUnit;
        }

        if (_ticketUnitText)
        {
            _ticketUnitText.text = string.IsNullOrEmpty(param.TicketUnit) ? "ตั๊วสำหรับเรื่องนี้" : param.TicketUnit;
            _ticketUnitText.gameObject.SetActive(param.ShowTicket);
        }

        if (_diamondInfo)
        {
            // The handler is wrapped so that a null OnDiamondInfo makes the click do nothing; the
            // ticket button works the same way.
            _diamondInfo.AddAndReplaceListener(() => param.OnDiamondInfo?.Invoke());
        }

        if (_ticketInfo)
        {
            _ticketInfo.gameObject.SetActive(param.ShowTicket);
            _ticketInfo.AddAndReplaceListener(() => param.OnTicketInfo?.Invoke());
        }
    }

    public void SetTicketValue(int value)
    {
        if (_ticketAmountText)
        {
            _ticketAmountText.text = value.ToString();
        }
    }

    public void SetDiamondValue(int value)
    {
        if (_diamondAmountText)
        {
            _diamondAmountText.text = value.ToString();
        }
    }

    public void SetDiamondImage(Sprite diamondSpr)
    {
        if (_diamondImage)
        {
            _diamondImage.sprite = diamondSpr;
        }
    }

    public void SetTicketImage(Sprite ticketSpr)
    {
        if (_ticketImage)
        {
            _ticketImage.sprite = ticketSpr;
        }
    }

    #endregion

}
