/*
 * Drives a "don't show again" checkbox. Setup unticks it, hooks the caller's callback, optionally
 * sets its label and shows or hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UINotShowAgain : MonoBehaviour
{
    [SerializeField] private Toggle checkBox; 
    [SerializeField] private TMP_Text notShowAgainText;

    public void Setup(SetupParam param)
    {
        if (checkBox != null)
        {
            // The box is unticked before the new callback is attached, so this reset does not
            // invoke the new callback.
            checkBox.isOn = false;
            checkBox.onValueChanged.AddListener(param.callback);
        }
        // A null or empty text keeps the label's existing content.
        if (notShowAgainText && !string.IsNullOrEmpty(param.text))
        {
            notShowAgainText.text = param.text;
        }
        
        SetActive(param.show);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    
    public struct SetupParam
    {
        public UnityAction<bool> callback;
        public bool show;
        public string text;
    }
}
