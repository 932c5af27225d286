using System;
using UnityEngine;
using UnityEngine.UI;

public class UITicketInfo : CloseUIEvent
{
    [SerializeField] private Text title;

    [SerializeField] private Text currentTicketTitle;
    [SerializeField] private Text currentTicketCount;
    [SerializeField] private Text currenctTicketUnit;

    [SerializeField] private Text noteTitle;
    [SerializeField] private Text maxTicketCount;
    [SerializeField] private Text noteTicketUnit;

    [SerializeField] private Text timer;

    [SerializeField] private Text buttonText;
    [SerializeField] private ButtonManager gotoShop;
    [SerializeField] private ButtonManager cancelBtn;
    
    [SerializeField] private GameObject regenNotice;

    public struct Param
    {
        public string Title;
        public string CurrentTicketTitle;
        public string TicketUnit;
        public string NoteTitle;
        public string Button;
        public Action OnConfirm;
        public Action OnCancel;
        public bool ShowRegenNotice;
    }

    /// <summary>
    /// Ticket counts and timer text are set separately through the setters below.
    /// </summary>
    public void Setup(Param param)
    {
        if (title != null)
        {
            title.text = param.Title;
        }

        if (currentTicketTitle != null)
        {
            currentTicketTitle.text = param.CurrentTicketTitle;
        }

        if (currenctTicketUnit != null)
        {
            currenctTicketUnit.text = param.TicketUnit;
        }

        if (noteTitle != null)
        {
            noteTitle.text = param.NoteTitle;
        }

        // The same unit string is used for both the current and the maximum ticket labels.
        if (noteTicketUnit != null)
        {
            noteTicketUnit.text = param.TicketUnit;
        }

        if (buttonText != null)
        {
            buttonText.text = param.Button;
        }

        if (gotoShop != null)
        {
            // This is added, not replaced, so repeated Setup calls stack confirm handlers.
            // OnConfirm runs before DoClose.
            gotoShop.AddListener(() =>
            {
                param.OnConfirm?.Invoke();
                DoClose();
            });
        }

        if (cancelBtn)
        {
            // Unlike confirm, cancel does not close the dialog by itself. Closing is left to
            // OnCancel.
            cancelBtn.AddAndReplaceListener(param.OnCancel);
        }

        if (regenNotice)
        {
            regenNotice.SetActive(param.ShowRegenNotice);
        }
    }

    public void SetCurrenctTicketCount(int count)
    {
        if (currentTicketCount != null)
        {
            currentTicketCount.text = count.ToString();
        }
    }

    public void SetMaxTicketCount(int count)
    {
        if (maxTicketCount != null)
        {
            maxTicketCount.text = count.ToString();
        }
    }

    public void SetTimerText(string timer)
    {
        if (this.timer != null)
        {
            this.timer.text = timer;
        }
    }

    /// <summary>
    /// Exposes the Text so callers can update the timer directly, and it may be null.
    /// </summary>
    public Text GetTimerText()
    {
        return timer;
    }
}
