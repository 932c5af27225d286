/*
 * Shows a referral category title and invited-person count, and hands its container object to a
 * caller callback to fill.
 */
using UnityEngine;
using System;

public class UIReferralCategory : MonoBehaviour
{
    [SerializeField]
    private GameObject container;

    [SerializeField]
    private UnityEngine.UI.Text title;

    [SerializeField]
    private UnityEngine.UI.Text invitedPersonCount;

    public void Setup(string title, string personCount, Action<GameObject> callback)
    {
        if (this.title != null)
        {
            this.title.text = title;
        }

        if (invitedPersonCount != null)
        {
            invitedPersonCount.text = personCount;
        }

        // The callback only runs when both the container and the callback are set.
        if (container != null && callback != null)
        {
            callback.Invoke(container);
        }
    }

    /// <summary>
    /// Changes only the count and leaves the title and container alone.
    /// </summary>
    public void UpdateInvitePerson(string value)
    {
        if (invitedPersonCount != null)
        {
            invitedPersonCount.text = value;
        }
    }
}
