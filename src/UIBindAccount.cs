/*
 * Shows which sign-in accounts are bound to the user and forwards bind and delete requests to the
 * caller. Setup applies the bound states, shows or hides the optional providers, and wires each
 * button to its Param callback. UpdateStatus can be called again later to refresh the states. Each
 * button click reads the status pages through GetStatus at that moment, instead of using the
 * values passed to Setup.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class UIBindAccount : CloseUIEvent
{
    public struct Param
    {
        public bool[] Status;
        public bool SupportLine;
        public bool SupportApple;
        public bool SupportGoogle;
        public string UserId;
        public Action<bool> OnBindGameIndyID;
        public Action<bool> OnBindFacebook;
        public Action<bool> OnBindLine;
        public Action<bool> OnBindApple;
        public Action<bool> OnBindGoogle;
        public Action OnDeleteUser;
    }
    
    [SerializeField] private ButtonManager gameIndyIDButton;
    [SerializeField] private ButtonManager facebookButton;
    [SerializeField] private ButtonManager lineButton;
    [SerializeField] private ButtonManager appleButton;
    [SerializeField] private ButtonManager googleButton;
    [SerializeField] private GameObject lineObj;
    [SerializeField] private GameObject appleObj;
    [SerializeField] private GameObject gameIndyIDGift;
    [SerializeField] private GameObject googleObj;
    [SerializeField] private GameObject deleteAccountObj;
    [SerializeField] private UnityEngine.UI.Text userId;
    [SerializeField] private ButtonManager deleteAccount;
    /// <summary>
    /// Indexed by the integer value of GameType.BindAccounts, so element order must match that
    /// enum; page 1 means bound and page 0 unbound.
    /// </summary>
    [SerializeField] private Pritaza.UIKit.PageSelecter[] status;


    public void Setup(Param param)
    {
        // Runs first so the status pages and the gift badge reflect the given states before any
        // button can read them.
        UpdateStatus(param.Status);
        
        if (lineObj)
        {
            lineObj.SetActive(param.SupportLine);
        }

        if (appleObj)
        {
            appleObj.SetActive(param.SupportApple);
        }

        if (googleObj)
        {
            googleObj.SetActive(param.SupportGoogle);
        }

        if (facebookButton)
        {
            facebookButton.AddListener(() => {param.OnBindFacebook?.Invoke(GetStatus(GameType.BindAccounts.Facebook));});
        }
        if (lineButton)
        {
            lineButton.AddListener(() => {param.OnBindLine?.Invoke(GetStatus(GameType.BindAccounts.Line));});
        }
        
        if (appleButton)
        {
            appleButton.AddListener(() => {param.OnBindApple?.Invoke(GetStatus(GameType.BindAccounts.Apple));});
        }
        
        if (gameIndyIDButton)
        {
            gameIndyIDButton.AddListener(() => {param.OnBindGameIndyID?.Invoke(GetStatus(GameType.BindAccounts.GameIndyID));});
        }
        
        if (googleButton)
        {
            googleButton.AddListener(() => {param.OnBindGoogle?.Invoke(GetStatus(GameType.BindAccounts.Google));});
        }

        if (userId != null)
            userId.text = param.UserId;

        if (deleteAccount != null)
        {
            deleteAccount.AddListener(() =>
            {
                param.OnDeleteUser?.Invoke();
                DoClose();
            });
        }
        
        if (deleteAccountObj != null)
        {
            // The delete entry is always shown, whatever the Param holds.
            deleteAccountObj.SetActive(true);
        }
    }

    public  void UpdateStatus(bool[] data)
    {
        if(status == null) return;
        // Only the shorter of the two arrays is walked: 3 flags for 5 pages updates pages 0 to 2
        // and leaves the rest as they were.
        for (int i = 0; i < (data.Length > status.Length? status.Length :  data.Length); i++)
        {
            status[i].SetSelectPage(data[i] ? 1 : 0); // set to Bind
        }
        
        // The gift shows only while GameIndyID is unbound.
        gameIndyIDGift.SetActive(!GetStatus(GameType.BindAccounts.GameIndyID)); // Hide/Show Gift
    }

    private bool GetStatus(GameType.BindAccounts account)
    {
        return status[(int)account].GetSelectPage() != 0;
    }
}
