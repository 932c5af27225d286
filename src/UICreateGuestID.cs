/*
 * Shows generated guest credentials in two steps. Setup stores the Param and wires the screenshot
 * button. SetGuestID later writes the username and password, raises OnSetGuestID and wires the
 * start button to the given callback. If SetGuestID runs before Setup, param is still at its
 * default and OnSetGuestID is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICreateGuestID : MonoBehaviour
{
    [SerializeField] private Text username = null;
    [SerializeField] private Text password = null;
    [SerializeField] private ButtonManager screenShot = null;
    [SerializeField] private ButtonManager startGame = null;

    private Param param;

    public void Setup(Param param)
    {
        this.param = param;
        if (screenShot != null)
        {
            screenShot.AddListener(() =>
            {
                param.OnScreenshot?.Invoke();
            });
        }
    }
    
    public void SetGuestID(string username, string password, Action onStartGameCallback)
    {
        if (this.username != null)
        {
            this.username.text = username;
        }
        if (this.password != null)
        {
            this.password.text = password;
        }

        if (!param.Equals(default(Param)))
        {
            param.OnSetGuestID?.Invoke();
        }
        
        
        // With a null callback, this call adds no listener to the start button.
        if (onStartGameCallback != null)
        {
            startGame.AddListener(() =>
            {
                onStartGameCallback?.Invoke();
            });
        }
    }
    
    public struct Param
    {
        public Action OnSetGuestID;
        public Action OnScreenshot;
        public Action OnStartGame;
    }
}
