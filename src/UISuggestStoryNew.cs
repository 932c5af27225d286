using System;
using UnityEngine;
using UnityEngine.UI;

public class UISuggestStoryNew : MonoBehaviour
{
    [SerializeField] ButtonManager[] chooseSuggestCategoryButtons;

    /// <summary>
    /// Button index maps directly into this array. More than four buttons would cause an
    /// out-of-range error on click.
    /// </summary>
    private static string[] logGenreName = new[] { "romantic", "suspense", "boylove", "casual" };
    /// <summary>
    /// This value is static, so the last choice is shared across all instances and persists after
    /// this view is destroyed.
    /// </summary>
    private static int currentChooseGenreIndex = -1;

    public struct Param
    {
        public Action<int> OnClick;
        public Action OnSetupCompleted;
    }

    public static string GetCurrentSelectedGenre()
    {
        if (currentChooseGenreIndex == -1)
        {
            Debug.LogError("Genre not choose yet.");
            // Returns the literal string "null" instead of a null reference when no genre has been
            // chosen yet.
            return "null";
        }

        return logGenreName[currentChooseGenreIndex];
    }

    public void Setup(Param param)
    {
        int buttonIndex = 0;
        foreach (var button in chooseSuggestCategoryButtons)
        {
            // The index is copied so each closure keeps its own value instead of the last one from
            // the loop.
            var currentIndex = buttonIndex;
            button.AddAndReplaceListener(() => 
            {
                param.OnClick?.Invoke(currentIndex);

                NetworkHelper.SendViewSuggestCategory(logGenreName[currentIndex]);
                GameFirebase.SuggestGenreClick(logGenreName[currentIndex]);

                // The selected index is stored only after both events are sent.
                currentChooseGenreIndex = currentIndex;
            });
            buttonIndex++;
        }
        
        param.OnSetupCompleted?.Invoke();
    }
}
