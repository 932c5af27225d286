/*
 * Keeps one message dialog in static fields so any code can show or close it without a reference.
 * The first instance to wake supplies the dialog, label and coroutine host; later instances only
 * hide the shared dialog. Show starts a timer that calls Close after the delay, and Close runs the
 * stored onClose once and clears it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBlockingDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject dialogObj;
    [SerializeField]
    private Text contentTextObj;

    private static GameObject dialog;
    private static Text contentText;
    private static UIBlockingDialog instance;
    private static Coroutine coroutine;
    private static Action onCloseAction;

    protected void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (dialog == null)
        {
            dialog = dialogObj;
            DontDestroyOnLoad(dialog);
        }

        if (contentText == null)
        {
            contentText = contentTextObj;
        }

        dialog.SetActive(false);
    }

    /// <summary>
    /// Throws if no instance has woken yet. An earlier timer is stopped before a new one
    /// starts.
    /// </summary>
    public static void Show(string content, float delay = 10f, Action onClose = null)
    {   
        if (contentText != null)
        {
            contentText.text = content;
        }

        if (dialog != null)
        {
            dialog.SetActive(true);
        }

        if (coroutine != null)
        {
            instance.StopCoroutine(coroutine);
        }

        coroutine = instance.StartCoroutine(Delay(delay));
        // Replacing the callback drops any earlier one without calling it.
        onCloseAction = onClose;
    }

    public static void Close()
    {
        if (coroutine != null)
        {
            instance.StopCoroutine(coroutine);
        }  

        if (dialog != null)
        {
            dialog.SetActive(false);
        }

        // Cleared after the call so a second Close does not run it again.
        onCloseAction?.Invoke();
        onCloseAction = null;
    }

    public static IEnumerator Delay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Close();
    }
}
