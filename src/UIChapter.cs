/*
 * Drives a chapter title panel: the chapter name goes to a WordCut label, a Text shows a
 * to-be-continued message, and a separate object marks a story requirement. Each method touches
 * one of these three serialized references and does nothing when that reference is not assigned,
 * so callers can use any subset of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChapter : MonoBehaviour
{
    [SerializeField]
    private WordCut chapter;

    [SerializeField]
    private Text toBeContinue;

    [SerializeField]
    private GameObject requireStoryText;

    public struct Param
    {
        public string Chapter;
    }

    /// <summary>
    /// Same effect as UpdateChapterName, with the name taken from the Param struct.
    /// </summary>
    public void Setup(Param param)
    {
        if (chapter != null)
        {
            chapter.SetMessage(param.Chapter);
        }
    }

    public void ActiveChapterName(bool value)
    {
        if (chapter != null)
        {
            chapter.gameObject.SetActive(value);
        }
    }

    public void UpdateChapterName(string value)
    {
        if (chapter != null)
        {
            chapter.SetMessage(value);
        }
    }

    public void ActiveRequireStory(bool value)
    {
        if (requireStoryText != null)
        {
            requireStoryText.SetActive(value);
        }
    }
    
    public void ActiveToBeContinue(bool value)
    {
        if (toBeContinue != null)
        {
            toBeContinue.gameObject.SetActive(value);
        }
    }
    public void UpdateToBeContinue(string value)
    {
        if (toBeContinue != null)
        {
            toBeContinue.text = value;
        }
    }
}
