/*
 * Shows a referral code and routes the copy and invite buttons to caller-supplied actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShareReferralCode : MonoBehaviour
{
    [SerializeField] Text referralCode;
    [SerializeField] ButtonManager copyToClipboard;
    [SerializeField] ButtonManager inviteButton;

    public void Setup(string referralCode, Action<string> onCopyToClipboard,  Action onInvite)
    {
        if (this.referralCode != null)
            this.referralCode.text = referralCode;

        if (copyToClipboard != null)
            copyToClipboard.AddAndReplaceListener(() => onCopyToClipboard?.Invoke(this.referralCode.text));

        if (inviteButton != null)
            inviteButton.AddAndReplaceListener(onInvite);
    }
}
