/*
 * Configures a reward popup. Setup picks the reward image, wires the close and double buttons, and
 * fills the header, amount and detail panels from a Config. UpgradeReward then switches to the
 * upgraded image and locks the double button. _selectingPage carries the chosen image index from
 * Setup to UpgradeReward, so Setup must run first.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class UIRewardReceive : CloseUIEvent
{
    public struct Config
    {
        public bool showDiamondDetail;
        public bool showTicketDetail;
        public bool addToQueue;
        public Action<Action<bool>> onDouble;
        public bool canDouble;
        public string header;
        public string amount;
    }
    [SerializeField] PageSelecter _rewardImageSelecter;

    [SerializeField] ButtonManager _closeButton;
    [SerializeField] PageSelecter _doubleButtonSelecter;
    [SerializeField] ButtonManager _doubleButton;

    [SerializeField] UITextTMP _headerText;
    [SerializeField] UITextTMP _amountText;
    [SerializeField] GameObject _diamondDetail;
    [SerializeField] GameObject _ticketDetail;

    int _selectingPage;

    public void Setup(int selectPage, Action onClose, Config config)
    {
        if (_rewardImageSelecter)
        {
            _rewardImageSelecter.SetSelectPage(selectPage);
        }

        if (_closeButton)
        {
            _closeButton.AddAndReplaceListener(() =>
            {
                // onClose runs before the base class's DoClose.
                onClose?.Invoke();
                DoClose();
            });
        }

        if (_diamondDetail)
            _diamondDetail.SetActive(config.showDiamondDetail);

        if (_ticketDetail)
            _ticketDetail.SetActive(config.showTicketDetail);

        if (_doubleButton)
        {
            _doubleButton.gameObject.SetActive(config.canDouble);
            // Setup re-enables the double button on every call, since an earlier double attempt
            // may have left it disabled.
            _doubleButton.Interatable(true);
            _doubleButton.AddAndReplaceListener(() =>
            {
                _doubleButton.Interatable(false);
                // The button stays disabled while onDouble works. Its callback re-enables the
                // button when passed false and keeps it disabled when passed true. If onDouble is
                // null, the button stays disabled.
                config.onDouble?.Invoke(finish => _doubleButton.Interatable(!finish));
            });
        }
        if (_doubleButtonSelecter)
        {
            _doubleButtonSelecter.SetSelectPage(0);
        }

        if (_headerText)
        {
            _headerText.SetMessage(config.header);
        }

        if (_amountText)
            _amountText.SetMessage(!string.IsNullOrEmpty(config.amount) ? config.amount : "");

        _selectingPage = selectPage;
    }

    public void UpgradeReward()
    {
        if (_rewardImageSelecter)
        {
            // Upgraded images sit three pages after the base ones; for example, selectPage 1
            // becomes page 4.
            _rewardImageSelecter.SetSelectPage(_selectingPage + 3);
        }

        if (_doubleButtonSelecter)
        {
            _doubleButtonSelecter.SetSelectPage(1);
        }
        if (_doubleButton)
        {
            _doubleButton.Interatable(false);
        }
    }
}
