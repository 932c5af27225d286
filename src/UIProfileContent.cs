/*
 * Switches between the profile page and its edit page with fade transitions, and forwards setup
 * calls to the UIProfile and UIProfileEdit children. fadeTransition is indexed by the Pages value,
 * so its order must match the enum: Profile at 0, Edit at 1. currentPage records which page is
 * shown, and a pending first-open flag makes the next page change first hide the current page and
 * reset to Profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIProfileContent : MonoBehaviour
{
    public enum Pages
    {
        Profile,
        Edit,
    }

    [SerializeField] private UIProfile profile;
    [SerializeField] private UIProfileEdit profileEdit;
    [SerializeField] private UIFadeTransition[] fadeTransition;
    [SerializeField] private ScrollRect[] scrolls;

    private Pages currentPage;
    /// <summary>
    /// Set from outside through SetFirstOpen and consumed by the next ShowPage or ActiveObjPage.
    /// </summary>
    private bool firstOpen;

    public void SetupProfile(UIProfile.ProfileParam param)
    {
        if (profile != null)
        {
            profile.SetupProfile(param);
        }
    }

    public void SetupInbox(UIInbox.Param param)
    {
        if (profile != null)
        {
            profile.SetupInbox(param);
        }
    }

    public void SetupCategory(UIProfile.CategoryParam param)
    {
        if (profile != null)
        {
            profile.SetupCategory(param);
        }
    }

    public void SetupProfileEdit(UIProfileEdit.Param param)
    {
        if (profileEdit != null)
        {
            profileEdit.Setup(param);
        }
    }

    public void SetFirstOpen(bool value)
    {
        firstOpen = value;
    }

    private void FirstOpen()
    {
        // Runs once per SetFirstOpen(true): it hides whichever page was current, clears the edit
        // page's back handling and resets currentPage to Profile.
        if (firstOpen
            && fadeTransition != null
            && (int)currentPage < fadeTransition.Length)
        {
            fadeTransition[(int)currentPage].gameObject.SetActive(false);

            ClearAndroidBack();

            currentPage = Pages.Profile;

            firstOpen = false;
        }
    }

    public void ActiveObjPage(Pages page, bool active, Action callback = null)
    {
        if (fadeTransition != null && (int)page < fadeTransition.Length)
        {
            // Runs before the page is switched so a pending first-open reset cannot undo the new
            // state.
            FirstOpen();
            fadeTransition[(int)page].gameObject.SetActive(active);
            if (callback != null)
            {
                // The callback runs before currentPage is updated, so inside it currentPage still
                // names the page being left; ShowPage relies on this to hide the upper page.
                callback();
            }

            if (active)
            {
                // A page shown directly, without a fade, has its fade image turned off.
                UIFadeTransitionHelper.GetFadeImge(fadeTransition[(int)page]).SetActive(false);
                currentPage = page;
            }
        }
    }

    public void ShowPage(Pages page, Action onComplete = null)
    {
        FirstOpen();

        if (fadeTransition != null && (int)page < fadeTransition.Length)
        {
            // Going back (e.g. Edit to Profile) shows the lower page at once, then fades out the
            // upper one. onComplete is called once the fade-out finishes.
            if (currentPage > page)
            {
                ActiveObjPage(page, true, () =>
                {
                    HidePage(currentPage, onComplete);
                });
            }
            else if (currentPage < page)
            {
                // The old page is captured because currentPage is updated at once, before the
                // fade-in finishes and deactivates the previous page.
                var previous = currentPage;
                fadeTransition[(int)page].FadeIn(() =>
                {
                    ActiveObjPage(previous, false);
                    onComplete?.Invoke();
                });
                currentPage = page;
            }
            else if (currentPage == page)
            {
                // Showing the current page again still replays its fade-in.
                fadeTransition[(int)page].FadeIn(() =>
                {
                    onComplete?.Invoke();
                });
                currentPage = page;
            }
        }
    }

    public void UpdateCheckpointData(CheckpointCategory.UpdateParam param)
    {
        if (profile)
        {
            profile.UpdateCheckpointCategory(param);
        }
    }

    public void HidePage(Pages page, Action onComplete = null)
    {
        if (fadeTransition != null && (int)page < fadeTransition.Length)
        {
            UIFadeTransitionHelper.FadeOut(fadeTransition[(int)page], () =>
            {
                onComplete?.Invoke();
            });

            // The edit page's back handling is cleared at once, not after the fade-out.
            if (page == Pages.Edit)
            {
                ClearAndroidBack();
            }
        }
    }

    public void ClearAndroidBack()
    {
        if (profileEdit != null)
        {
            profileEdit.ClearAndroidBack();
        }
    }

    protected void OnDisable()
    {
        foreach (var scroll in scrolls)
        {
            if (scroll != null)
            {
                // Resets each scroll to the top, where a vertical normalized position of 1 is the
                // top, so the page reopens scrolled up.
                scroll.verticalNormalizedPosition = 1f;
            }
        }
    }
}
