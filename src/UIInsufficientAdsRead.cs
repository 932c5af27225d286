/*
 * Fills a CloseUIEvent panel by showing the cost as text and attaching the given action to the
 * ticket-use button, skipping either part whose reference is unassigned.
 */
using UnityEngine;

public class UIInsufficientAdsRead : CloseUIEvent
{
    [SerializeField] private UIText _costText;

    [SerializeField] private ButtonManager _ticketUseBtn;

    public void Setup(int cost, System.Action onTicketUse)
    {
        if (_costText != null)
        {
            _costText.text = cost.ToString();
        }

        if (_ticketUseBtn != null)
        {
            _ticketUseBtn.AddAndReplaceListener(callback: onTicketUse);
        }
    }
}
