using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITicketCooldown : MonoBehaviour
{
    [Serializable]
    public class EmptyTimerEvent : UnityEvent { }
    
    // Called when the cooldown time is empty.
    public EmptyTimerEvent OnEmptyTimer { get; set; } = new EmptyTimerEvent();

    [SerializeField] private GameObject cooldownObj;
    [SerializeField] private Image cooldownImage;

    private double cooldownTimer;
    private DateTime? timer;
    
    public void Setup(DateTime? timer, double cooldownTimerConst)
    {
        // A null timer means no cooldown is running, and the indicator is hidden.
        this.timer = timer;
        cooldownTimer = cooldownTimerConst;
        cooldownObj.SetActive(timer.HasValue);
    }

    public void UpdateTimer(DateTime? timer)
    {
        this.timer = timer;
        cooldownObj.SetActive(timer.HasValue);
    }

    public void UpdateCooldownConst(double cooldown)
    {
        cooldownTimer = cooldown;
    }

    protected void Update()
    {
        // With no timer, OnEmptyTimer fires on every frame, not just once.
        if (timer.HasValue == false)
        {
            cooldownObj.SetActive(false);
            OnEmptyTimer?.Invoke();
            return;
        }

        // This also stops updating after the cooldown expires, because the object deactivates
        // itself below.
        if (cooldownObj.activeSelf == false)
        {
            return;
        }

        // The timer is compared against local DateTime.Now, so it has to be a local time.
        double timeLeft = (timer.Value - DateTime.Now).TotalSeconds;
        // With 30 seconds left of a 60 second cooldown, fill is 0.5. The fill is not clamped, so a
        // cooldown value smaller than the time left gives a fill above 1. A zero cooldown divides
        // to infinity or NaN.
        double fillAmountValue = timeLeft / cooldownTimer;
        if (fillAmountValue > 0)
        {
            cooldownImage.fillAmount = (float)fillAmountValue;
        }
        else
        {
            // The fill is reset to full before hiding, so the next cooldown does not briefly show
            // an empty fill.
            cooldownImage.fillAmount = 1;
            cooldownObj.SetActive(false);
        }
    }
}
