/*
 * Base class for closable UI panels. During Awake it registers one handler in the
 * AndroidBackButton queue and, when a close button is assigned, gives that button the same
 * behaviour, so both paths first raise the listeners added through AddCloseEvent and then call
 * DoClose from CloseUIEvent. The queue index returned at registration is kept so that OnDestroy,
 * or an earlier RemoveBackAction call, removes that same entry. Setting disableBackAction skips
 * all of this wiring, including the close button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class UICloseable : CloseUIEvent
{
    [SerializeField] private Button buttonClose = null;
    [SerializeField] protected bool disableBackAction;
    [SerializeField] protected GameObject closeIcon;

    private readonly UnityEvent closeEvent = new UnityEvent();
    /// <summary>
    /// Stays -1 when disableBackAction skipped registration; otherwise it holds the value AddAction
    /// returned.
    /// </summary>
    private int backQueueIndex = -1;

    public void SetEnableCloseButton(bool enable)
    {
        buttonClose.gameObject.SetActive(enable);
    }

    public void AddCloseEvent(UnityAction action)
    {
        closeEvent.AddListener(action);
    }

    public void RemoveBackAction()
    {
        AndroidBackButton.RemoveAction(backQueueIndex);
    }

    protected virtual void Awake()
    {
        SetupBackAction();
    }

    protected void SetupBackAction()
    {
        if (disableBackAction)
        {
            return;
        }

        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction
        {
            Action = () =>
            {
                // Close listeners are raised before DoClose, the same order the close button uses
                // below.
                closeEvent?.Invoke();
                DoClose();
            },
            RemoveFromQueue = true
        });

        if (buttonClose != null)
        {
            buttonClose.onClick.AddListener(() =>
            {
                closeEvent?.Invoke();
                DoClose();
            });

            if (closeIcon)
            {
                // The icon shows only when the close button's GameObject is this transform's first
                // child; with no children it stays hidden.
                closeIcon.SetActive(transform.childCount > 0 &&
                                    transform.GetChild(0).gameObject.Equals(buttonClose.gameObject));
            }
        }
    }

    protected override void OnDestroy()
    {
        // Mirrors SetupBackAction: nothing was queued when back handling is disabled.
        if (!disableBackAction)
        {
            AndroidBackButton.RemoveAction(backQueueIndex);
        }

        base.OnDestroy();
    }
}
