/*
 * Wires the alternative login buttons (Facebook, guest, create guest ID) to callbacks supplied in
 * a Param struct; each button is optional and skipped when unassigned.
 */
using System;
using UnityEngine;

public class UIOtherWayLogin : MonoBehaviour
{
    public struct Param
    {
        public bool EnableFacebook;
        public Action OnFacebookLogin;
        public Action OnGuestLogin;
        public Action OnCreateGuestID;
    }

    [SerializeField] private ButtonManager facebookButton;
    [SerializeField] private ButtonManager guestButton;
    [SerializeField] private ButtonManager createGuestID;

    public void Setup(Param param)
    {
        if (facebookButton != null)
        {
            // When Facebook is disabled the button is hidden, not skipped, so its listener is
            // still attached.
            facebookButton.gameObject.SetActive(param.EnableFacebook);
            facebookButton.AddListener(() => { param.OnFacebookLogin?.Invoke(); }, false);
        }

        if (guestButton != null)
        {
            guestButton.AddListener(() => { param.OnGuestLogin?.Invoke(); }, false);
        }
        
        if (createGuestID != null)
        {
            createGuestID.AddListener(() => { param.OnCreateGuestID?.Invoke(); }, false);
        }
    }
}
