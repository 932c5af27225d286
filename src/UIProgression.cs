/*
 * Fills in a labelled progress row, a name, a value string and a slider position, skipping any UI
 * reference that is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgression : MonoBehaviour
{
    [SerializeField]
    private Text progressionName;

    [SerializeField]
    private Text progressionValue;

    [SerializeField]
    private Slider progressionSlider;

    public void Setup(string name, string valueStr, float sliderValue)
    {
        if (progressionName != null)
        {
            progressionName.text = name;
        }

        if (progressionValue != null)
        {
            progressionValue.text = valueStr.ToString();
        }

        if (progressionSlider != null)
        {
            // Unity's Slider clamps the assigned value to its own min/max range.
            progressionSlider.value = sliderValue;
        }
    }
}
