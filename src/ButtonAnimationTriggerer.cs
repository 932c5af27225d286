/*
 * Repeatedly swaps one of a Button's animation trigger names to switchTo and back, firing the
 * animator each time. Awake records the original name for the chosen state. While the component is
 * enabled, a coroutine waits an initial delay once, sets switchTo for triggerTime seconds,
 * restores the original name, waits delayForNextTrigger, then repeats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Button), typeof (Animator))]
public class ButtonAnimationTriggerer : MonoBehaviour
{
    [SerializeField] private string switchTo = "";
    [SerializeField] private float delayBeforeFirstSwitch = 2f;
    [SerializeField] private float triggerTime = 2f;
    [SerializeField] private float delayForNextTrigger = 2f;

    private Button button;

    private Animator animator;

    /// <summary>
    /// The original trigger name of the target state, read once in Awake and restored after each
    /// pulse.
    /// </summary>
    private string defaultTriggerName = "";

    /// <summary>
    /// Cleared after the first delay, so re-enabling the component later skips
    /// delayBeforeFirstSwitch.
    /// </summary>
    private bool isFirstSwitch = true;

    [SerializeField] private AnimationTrigger targetToSwitch;
    
    [System.Serializable]
    enum AnimationTrigger
    {
        Normal,
        Highlighted,
        Pressed,
        Selected,
        Disabled,
    }

    private void Awake()
    {
        button = GetComponent<Button>();
        animator = button.GetComponent<Animator>();

        SetupDefaultName();
    }

    private void OnEnable()
    {
        SwitchTriggerAnimation();
    }

    private void SwitchTriggerAnimation()
    {
        // Disabling the component alone does not stop its coroutines, so stopping them here keeps
        // one loop running when OnEnable fires again.
        StopAllCoroutines();
        StartCoroutine(DoSwitchTriggerAnimation());
    }

    private IEnumerator DoSwitchTriggerAnimation()
    {
        if (isFirstSwitch)
        {
            yield return new WaitForSeconds(delayBeforeFirstSwitch);
            isFirstSwitch = false;
        }
        SwitchTrigger(switchTo);
        yield return new WaitForSeconds(triggerTime);
        SwitchTrigger(defaultTriggerName);

        yield return new WaitForSeconds(delayForNextTrigger);
        // Each cycle starts a new coroutine. With the default 2 s values, enabling at t=0 gives
        // switchTo at 2 s, the default name at 4 s, switchTo again at 6 s, and so on.
        SwitchTriggerAnimation();
    }

    private void SwitchTrigger(string triggerName)
    {
        if(!button) return;
        // AnimationTriggers is a class, so writing through this local changes the button's own
        // trigger names.
        var triggerer = button.animationTriggers;
        switch (targetToSwitch)
        {
            case AnimationTrigger.Normal:
                triggerer.normalTrigger = triggerName;
                break;
            case AnimationTrigger.Highlighted:
                triggerer.highlightedTrigger = triggerName;
                break;
            case AnimationTrigger.Pressed:
                triggerer.pressedTrigger = triggerName;
                break;
            case AnimationTrigger.Selected:
                triggerer.selectedTrigger = triggerName;
                break;
            case AnimationTrigger.Disabled:
                triggerer.disabledTrigger = triggerName;
                break;
        }
        // Setting the trigger directly starts it now, without waiting for the button's next state
        // transition.
        animator.SetTrigger(triggerName);
    }

    /// <summary>
    /// Must run before the first SwitchTrigger, because it captures the name that SwitchTrigger
    /// later overwrites.
    /// </summary>
    private void SetupDefaultName()
    {
        var triggerer = button.animationTriggers;
        switch (targetToSwitch)
        {
            case AnimationTrigger.Normal:
                defaultTriggerName = triggerer.normalTrigger;
                break;
            case AnimationTrigger.Highlighted:
                defaultTriggerName = triggerer.highlightedTrigger;
                break;
            case AnimationTrigger.Pressed:
                defaultTriggerName = triggerer.pressedTrigger;
                break;
            case AnimationTrigger.Selected:
                defaultTriggerName = triggerer.selectedTrigger;
                break;
            case AnimationTrigger.Disabled:
                defaultTriggerName = triggerer.disabledTrigger;
                break;
        }
    }
}
