/*
 * Dialog that offers two ways to proceed, a ticket or watching an ad, and closes after either
 * choice. Setup fills the cost and the ad-count labels, and starts an optional regeneration
 * countdown whose label shows only while time is counting. Each button runs its callback and then
 * DoClose.
 */
using System;
using UnityEngine;

public class UIChooseCurrencyDialog : CloseUIEvent
{
    [SerializeField] private CountdownTimerUI   _adsRegen;
    [SerializeField] private ButtonManager      _ticketBtn;
    [SerializeField] private ButtonManager      _adsBtn;
    [SerializeField] private UIText             _costText;
    [SerializeField] private UIText             _adsBtnText;
    [SerializeField] private UIText             _adsRegenText;

    public void Setup(Param param)
    {
        if (_costText != null)
        {
            _costText.text = param.Cost.ToString();
        }

        if (_adsRegen != null && _adsRegenText != null)
        {
            // Digital3 countdown toward the optional CountdownTimer, written into _adsRegenText
            // with a fixed prefix label.
            _adsRegen.SetupTimer(CountdownTimerUI.TimerType.Digital3
                , param.CountdownTimer
                , _adsRegenText
                , ""
                , $"รับโฆษณาได้อีก");
            // The countdown label is hidden once time is empty or out, and shown again on every
            // update tick.
            _adsRegen.OnTimeEmpty.AddListener(() =>
            {
                _adsRegenText.gameObject.SetActive(false);
            });
            _adsRegen.OnTimeout.AddListener(() =>
            {
                _adsRegenText.gameObject.SetActive(false);
            });
            _adsRegen.OnUpdateTime.AddListener((remain) =>
            {
                _adsRegenText.gameObject.SetActive(true);
            });
        }

        if (_adsBtnText != null)
        {
            // Fixed label followed by remaining and maximum ad uses, for example 2/5.
            _adsBtnText.text = $"อ่านฟรี {param.AdsRemain}/{param.AdsMax}";
        }

        if (_ticketBtn != null)
        {
            _ticketBtn.AddAndReplaceListener(() =>
            {
                // The callback runs before DoClose, so it runs while the dialog is still open.
                param.OnTicket?.Invoke();
                DoClose();
            });
        }

        if (_adsBtn != null)
        {
            _adsBtn.AddAndReplaceListener(() =>
            {
                param.OnAds?.Invoke();
                DoClose();
            });
        }
    }

    public struct Param
    {
        public Action           OnTicket;
        public Action           OnAds;
        public int              Cost;
        public int              AdsRemain;
        public int              AdsMax;
        public DateTime?        CountdownTimer;
    }
}
