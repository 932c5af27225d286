/*
 * Shows a Unity UI slider's value as text in one of three formats chosen by the mode, refreshed
 * once at startup and then through the slider's value-changed event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the slider value as text according to the selected mode.
/// </summary>
public class TextProgressbar : MonoBehaviour
{
    [SerializeField] private Slider slider;
    [SerializeField] private Text text;
    [SerializeField] private Mode textMode;

    public Mode TextMode
    {
        get { return textMode; }
        set { textMode = value; }
    }

    #region Main Method
    private void Awake()
    {
        // Unless both references are assigned, nothing is wired up and the text never updates.
        if (!slider || !text) { return; }

        slider.onValueChanged.AddListener(OnValueChange);
        // Fills the text at once, because the listener fires only on later changes.
        OnValueChange(slider.value);
    }

    private void OnValueChange(float value)
    {
        switch (textMode)
        {
            case Mode.Percentage:
                // Maps the value onto 0–100 across the slider's range: min 0, max 200 and value 50
                // give 50*100/200 = 25, shown as 25.00%.
                float p100 = (slider.value - slider.minValue) * 100 / (slider.maxValue - slider.minValue);
                text.text = string.Format($"{p100.ToString("N2")}%");
                break;
            case Mode.Current:
                text.text = string.Format(slider.value.ToString("N0"));
                break;
            case Mode.CurrentMax:
                text.text = string.Format(slider.value.ToString("N0") + "/" + slider.maxValue.ToString("N0")); //For adjust it to slider value/displayable value.
                break;
        }
    }

    #endregion

    public enum Mode
    {
        Percentage,
        Current,
        CurrentMax,
    }
}
