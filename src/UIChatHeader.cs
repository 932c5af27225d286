/*
 * Holds serialized references to the chat header's controls and hands them out through getters;
 * UIChat.Setup reads them once and wires all their behaviour itself. The only logic here is the
 * file-not-found log. AddFileNotFoundKey appends a key and shows the log, and
 * SetActiveFileNotFoundLog shows or hides it, doing nothing when no log is assigned.
 */
using UnityEngine;

public class UIChatHeader : MonoBehaviour
{
    [SerializeField] 
    private WordCut textRoomName;
    
    [SerializeField] 
    private ButtonManager buttonPlay;
    
    [SerializeField] 
    private ButtonManager buttonPause;
    
    [SerializeField] 
    private ButtonManager buttonEnd;
    
    [SerializeField] 
    private ButtonManager buttonSkip;
    
    [SerializeField] 
    private ButtonManager buttonTop;
    
    [SerializeField] 
    private ButtonManager buttonBack;
    
    [SerializeField] 
    private ButtonManager buttonSetting;
    
    [SerializeField] 
    private UICurrencyCount diamond;
    
    [SerializeField]
    private FileNotFoundLog fileNotFound;
    
    public WordCut GetTextRoomName()
    {
        return textRoomName;
    }

    public ButtonManager GetButtonPlay()
    {
        return buttonPlay;
    }

    public ButtonManager GetButtonPause()
    {
        return buttonPause;
    }

    public ButtonManager GetButtonEnd()
    {
        return buttonEnd;
    }

    public ButtonManager GetButtonBack()
    {
        return buttonBack;
    }

    public ButtonManager GetButtonSkip()
    {
        return buttonSkip;
    }

    public ButtonManager GetButtonTop()
    {
        return buttonTop;
    }

    public ButtonManager GetButtonSetting()
    {
        return buttonSetting;
    }

    public UICurrencyCount GetDiamond()
    {
        return diamond;
    }

    /// <summary>
    /// The log is shown after every added key, and UIChat.Setup hides it again at startup.
    /// </summary>
    public void AddFileNotFoundKey(string key)
    {
        if (fileNotFound)
        {
            fileNotFound.AddLogMessage(key);
        }
        
        SetActiveFileNotFoundLog(true);
    }

    public void SetActiveFileNotFoundLog(bool active)
    {
        if (!fileNotFound) return;
        
        if (active)
        {
            fileNotFound.Show();
        }
        else
        {
            fileNotFound.Hide();
        }
    }
}
