/*
 * Lets a story-player button cycle Time.timeScale through a fixed list of multipliers and shows
 * the current one on the button's label. Setup starts at speed 1, and Cleanup puts the time scale
 * back to 1 without touching the label.
 */
using TMPro;
using UnityEngine;

public class GameSpeedSetter : StoryPlayerPlugin
{
    readonly int[] SPEED_VALUES = new int[] {1, 10, 25, 50};
    private int currentIndex = 0;
    public override void Setup()
    {
        var button = CreateButton();
        if(!button)
        {
            throw new System.Exception("button is null");
        }

        var text = button.GetComponentInChildren<TMP_Text>();
        button.AddAndReplaceListener(() =>
        {
            // The index is advanced and then wrapped, so from index 3 the next click gives 4 % 4 =
            // 0 and speed 1.
            currentIndex = ++currentIndex % SPEED_VALUES.Length;
            SetGameSpeed(text, SPEED_VALUES[currentIndex]);
        });

        SetGameSpeed(text, 1);
    }

    void SetGameSpeed(TMP_Text text, int speed)
    {
        if(text)
        {
            text.text = $"Speed\nx {speed}";
        }
        Time.timeScale = speed;
    }

    public override void Cleanup()
    {
        SetGameSpeed(null, 1);
    }

    public override string GetButtonTemplateName()
    {
        return "GameSpeedSetter";
    }
}
