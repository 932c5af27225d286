using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen list of the asset keys a story asked for and could not find, each listed once.
/// </summary>
public class FileNotFoundLog : MonoBehaviour
{
    [SerializeField] private Text logText;

    private readonly List<string> messages = new List<string>();

    public void AddLogMessage(string message)
    {
        if (messages.Contains(message))
        {
            return;
        }

        messages.Add(message);
        if (logText)
        {
            logText.text = string.Join("\n", messages);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
