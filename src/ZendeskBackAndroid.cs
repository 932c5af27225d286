/*
 * Lets the Android back button close this panel. While the panel is enabled, an action that clicks
 * this object's Button sits in AndroidBackButton's queue, and it is removed on disable or when the
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZendeskBackAndroid : MonoBehaviour
{
    private int queueCloseZendeskIndex = -1;

    void OnEnable()
    {
        Button closeButton = GetComponent<Button>();
        if(closeButton != null) {
            closeButton.onClick.AddListener(RemoveBackAction);
        }
        // A new action is queued on every enable; it is removed on disable or by the click
        // listener.
        queueCloseZendeskIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = () =>
            {
                if (closeButton != null)
                {
                    closeButton.onClick.Invoke();
                }
            },
            RemoveFromQueue = true
        });
    }

    void OnDisable()
    {
        RemoveBackAction();
    }

    private void RemoveBackAction()
    {
        // -1 means nothing queued; resetting it keeps a click followed by disable from removing
        // the action twice.
        if (queueCloseZendeskIndex != -1)
        {
            AndroidBackButton.RemoveAction(queueCloseZendeskIndex);
            queueCloseZendeskIndex = -1;
        }
    }
}
