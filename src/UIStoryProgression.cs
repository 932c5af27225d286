/*
 * Drives the progression panel's four pages, for no progress, in progress, to be continued and
 * ending, plus its reset button. Each Setup* method fills one page's texts and rebuilds its
 * progress list. It clears that page's container, then hands progressTemplate and the container to
 * the caller's CreateProgress callback, which builds the entries. SetPage picks which page is
 * visible and hides the whole panel for NoProgression. Filling a page does not show it; SetPage
 * has to be called for that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIStoryProgression : MonoBehaviour
{
    public struct Progression
    {
        public string Name;
        public string Value;

        public Progression(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    public struct NoProgressParam
    {
        public bool RequireStory;
        public Action UpdateMenu;
    }

    public struct InProgressParam
    {
        public string Completed;
        public Action<GameObject, Transform> CreateProgress;
        public Action UpdateMenu;
    }

    public struct ToBeContinueParam
    {
        public string Chapter;
        public string ToBeContinueMessage;
        public string Completed;
        public Action<GameObject, Transform> CreateProgress;
        public Action UpdateMenu;
    }

    public struct EndingParam
    {
        public string Completed;
        public string EndingTitle;
        public string EndingSubTitle;
        public Action<GameObject, Transform> CreateProgress;
        public Action UpdateMenu;
    }

    /// <summary>
    /// Selector indices are set explicitly in SetPage's switch, not taken from these enum values.
    /// </summary>
    public enum Pages
    {
        NoProgression,
        InProgress,
        ToBeContinue,
        Ending,
    }

    [SerializeField]    
    private GameObject progressTemplate;
    [SerializeField]
    private ButtonManager reset;

    [SerializeField]
    private Pritaza.UIKit.PageSelecter pageSelecter;

    [Header("Inprogress")]
    [SerializeField]
    private Text inprogressCompleted;
    [SerializeField]
    private Transform inprogressProgressParent;

    [Header("ToBeContinue")]
    [SerializeField]
    private Text toBeContinueCompleted;
    [SerializeField]
    private Transform toBeContinueProgressParent;

    [Header("Ending")]
    [SerializeField]
    private Text endingCompleted;
    [SerializeField]
    private Text endingTitle;
    [SerializeField]
    private Text endingSubTitle;
    [SerializeField]
    private Transform endingProgressParent;

    [Header("RequireStory")]
    [SerializeField]
    private GameObject requireStoryText;

    public void SetupReset(bool canReset,Action onReset)
    {
        if (reset != null)
        {
            reset.gameObject.SetActive(canReset);
            // GetComponent returns the first ButtonManager on reset's GameObject, which may be
            // reset itself.
            var button = reset.GetComponent<ButtonManager>();
            if (button)
            {
                button.AddAndReplaceListener(onReset);
            }
        }
    }

    /// <summary>
    /// Only toggles the requirement text; no page is selected here.
    /// </summary>
    public void SetupNew(NoProgressParam param)
    {
        if (requireStoryText != null)
        {
            requireStoryText.SetActive(param.RequireStory);
        }
    }

    public void SetupInProgress(InProgressParam param)
    {
        if (inprogressCompleted != null)
        {
            inprogressCompleted.text = param.Completed;
        }

        if (inprogressProgressParent != null)
        {
            if (inprogressProgressParent.childCount > 0)
            {
                // Destroy is deferred to the end of the frame, so until then the old entries still
                // exist next to the ones CreateProgress adds.
                for (int i = inprogressProgressParent.childCount - 1; i >= 0; i--)
                {
                    Destroy(inprogressProgressParent.GetChild(i).gameObject);
                }
            }

            // CreateProgress runs only when this container is assigned; a null callback leaves the
            // list empty.
            param.CreateProgress?.Invoke(progressTemplate, inprogressProgressParent);
        }
    }

    public void SetupToBeContinue(ToBeContinueParam param)
    {
        if (toBeContinueCompleted != null)
        {
            toBeContinueCompleted.text = param.Completed;
        }

        if (toBeContinueProgressParent != null)
        {
            if (toBeContinueProgressParent.childCount > 0)
            {
                for (int i = toBeContinueProgressParent.childCount - 1; i >= 0; i--)
                {
                    Destroy(toBeContinueProgressParent.GetChild(i).gameObject);
                }
            }

            param.CreateProgress?.Invoke(progressTemplate, toBeContinueProgressParent);
        }
    }

    public void SetupEnding(EndingParam param)
    {
        if (endingCompleted != null)
        {
            endingCompleted.text = param.Completed;
        }

        if (endingTitle != null)
        {
            endingTitle.text = param.EndingTitle;
        }

        if (endingSubTitle != null)
        {
            endingSubTitle.text = param.EndingSubTitle;
        }

        // Clears and rebuilds the list the same way as the in-progress page.
        if (endingProgressParent != null)
        {
            if (endingProgressParent.childCount > 0)
            {
                for (int i = endingProgressParent.childCount - 1; i >= 0; i--)
                {
                    Destroy(endingProgressParent.GetChild(i).gameObject);
                }
            }

            param.CreateProgress?.Invoke(progressTemplate, endingProgressParent);
        }
    }

    public void SetPage(Pages page)
    {
        // Without a page selector the call does nothing and leaves the panel's active state
        // unchanged.
        if (pageSelecter == null)
        {
            return;
        }

        // An inactive object hides its children, so NoProgression hides the panel whatever the
        // selector shows.
        gameObject.SetActive(page != Pages.NoProgression);

        // Pages map to selector indices: InProgress is 0, ToBeContinue is 1, Ending is 2, and
        // NoProgression is -1.
        switch (page)
        {
            case Pages.NoProgression:
                pageSelecter.SetSelectPage(-1);
                break;
            case Pages.InProgress:
                pageSelecter.SetSelectPage(0);
                break;
            case Pages.ToBeContinue:
                pageSelecter.SetSelectPage(1);
                break;
            case Pages.Ending:
                pageSelecter.SetSelectPage(2);
                break;
            default:
                break;
        }
    }
}
