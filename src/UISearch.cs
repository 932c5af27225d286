/*
 * A search panel that wires up its close button, its clear-history button and a search box
 * debounced by 0.25 s, and fills three lists of pooled result rows. The history and recommend
 * lists are built only when OpenAnimationFinished runs the closure that Setup stores, so Setup
 * must be called first. History rows are created first and record their names, and recommend rows
 * are built in the completion callback so they can skip those names. Every list refresh releases
 * the existing rows to the factory and then creates new ones, one per frame. historyActiveCount
 * tracks the deletable rows, so that the history section can hide once all of them are deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISearch : CloseUIEvent
{
    /// <summary>
    /// This selects which parent transform a SetSearchResultData call fills.
    /// </summary>
    public enum ResultType { Result, History, Recommend }
    /// <summary>
    /// This is the total number of rows that the history and recommend lists show together when the
    /// panel opens.
    /// </summary>
    private const int SHOW_MAX = 20;

    [SerializeField]
    ButtonManager closeButton, clearHistoryButton;

    [SerializeField]
    TMP_InputField searchBox;

    [SerializeField]
    Transform searchResultParent, searchHistoryParent, searchRecommendParent;

    [SerializeField]
    GameObject searchHistoryHeader, searchRecommendHeader;

    [SerializeField]
    SearchResultFactory factory;

    [SerializeField]
    private Pritaza.UIKit.PageSelecter contentSelecter;

    string lastSearch = "";
    Action onOpenAnimationFinished;
    Coroutine delaySendSearchCoroutine;

    /// <summary>
    /// History names are added here while history rows are created, and they are read when
    /// recommend rows are created so that duplicates are dropped.
    /// </summary>
    List<string> historyStoryNames = new List<string>();
    int historyActiveCount = 0;

    public void Setup(Action<string> searchAction, UISearchResult.Data[] history, UISearchResult.Data[] recommend, Action onClose, Action onClearHistory)
    {
        if (factory)
        {
            // The factory calls this back with a row. A deletable row lowers the count, and at
            // zero or below the history header and list are hidden.
            factory.Setup((obj) =>
            {
                if (obj.CanDelete)
                {
                    historyActiveCount--;

                    if (historyActiveCount <= 0)
                    {
                        searchHistoryHeader.SetActive(false);
                        searchHistoryParent.gameObject.SetActive(false);
                    }
                }
            });
        }
        
        if (closeButton)
        {
            closeButton.AddAndReplaceListener(() => { onClose?.Invoke();  DoClose();  }, false);
        }
            
        if (clearHistoryButton)
        {
            clearHistoryButton.AddAndReplaceListener(() => {

                onClearHistory?.Invoke();
         
                // Every history row is returned to the factory before the recommend list is shown
                // again.
                for (int i = 0; i < searchHistoryParent.childCount; i++)
                {
                    if (searchHistoryParent.GetChild(i).TryGetComponent<UISearchResult>(out var result))
                    {
                        factory.Release(result);
                    }
                }

                //Show recommend again
                SetActiveRecommend(SHOW_MAX);

                //Close panel
                searchHistoryHeader.SetActive(false);
            }, false);
        }
        
        if (searchBox)
        {
            searchBox.onValueChanged.AddListener((val) =>
            {
                // Each keystroke cancels the pending send, so only text left unchanged for 0.25 s
                // is searched. For example, typing "ab" quickly sends only "ab".
                if (delaySendSearchCoroutine != null)
                {
                    StopCoroutine(delaySendSearchCoroutine);
                }

                bool haveValue = string.IsNullOrEmpty(val.Trim()) == false;

                if (contentSelecter != null)
                {
                    // Page 2 is shown for non-blank text, and page 1 for blank or whitespace-only
                    // text.
                    contentSelecter.SetSelectPage(haveValue ? 2 : 1);
                }

                delaySendSearchCoroutine = StartCoroutine(DelaySendSearch(() =>
                {
                    // Empty text, or text equal after trimming to the last search, sends nothing.
                    // The trimmed text is remembered, but searchAction receives the raw value.
                    if (string.IsNullOrEmpty(val) || val.Trim().Equals(lastSearch))
                    {
                        return;
                    }

                    lastSearch = val.Trim();
                    searchAction?.Invoke(val);
                    delaySendSearchCoroutine = null;
                }));
            });
        }

        // The closure captures the history and recommend arrays passed to Setup and runs them only
        // when OpenAnimationFinished is called.
        onOpenAnimationFinished = () => {

            // Reset
            if (contentSelecter)
            {
                contentSelecter.SetSelectPage(1);
            }

            // Force update layout element component
            Canvas.ForceUpdateCanvases();

            // Set show history
            if (searchHistoryHeader)
            {
                searchHistoryHeader.SetActive(history != null && history.Length != 0);
            }

            // History is built with isHistory true so that its names are recorded before the
            // recommend list, created in onComplete, checks them.
            SetSearchResultData(ResultType.History, history, SHOW_MAX, () => {

                if (searchRecommendHeader)
                {
                    searchRecommendHeader.SetActive(recommend != null && recommend.Length != 0);
                }

                // Recommendations fill the rows history leaves: with 15 history rows, 5 recommend
                // rows show; with 20 or more, none. A null history counts as no rows.
                SetSearchResultData(ResultType.Recommend, recommend, Mathf.Max(SHOW_MAX - (history?.Length ?? 0), 0), null, false);
            }, true);
        };
    }

    /// <summary>
    /// A null array only runs onComplete and leaves the rows untouched. Otherwise the parent is
    /// shown only if the array is non-empty, old rows are released, and new rows are created
    /// asynchronously. A limit of -1 shows every row.
    /// </summary>
    public void SetSearchResultData(ResultType type, UISearchResult.Data[] story, int limit = -1, Action onComplete = null, bool isHistory = false)
    {
        if (story == null)
        {
            onComplete?.Invoke();
            return;
        }

        // Check type
        Transform parent = type switch
        {
            ResultType.Result => searchResultParent,
            ResultType.History => searchHistoryParent,
            ResultType.Recommend => searchRecommendParent,
            _ => null,
        };

        // Active
        parent.gameObject.SetActive(story != null && story.Length != 0);

        // Release
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).TryGetComponent<UISearchResult>(out var result))
            {
                factory.Release(result);
            }
        }

        // Rows appear over later frames, and onComplete runs after the last one.
        StartCoroutine(CreateResultObject(story, parent, limit, onComplete, isHistory));
    }

    /// <summary>
    /// One row is created per frame, with a layout rebuild after each. Rows past the limit are
    /// still created but left inactive. For example, with a limit of 5 and 8 stories, 5 rows are
    /// visible and 3 are hidden, and a limit of 0 hides all of them. Recommend entries skipped as
    /// duplicates don't count toward the limit.
    /// </summary>
    IEnumerator CreateResultObject(UISearchResult.Data[] story, Transform parent, int limit, Action onComplete, bool isHistory)
    {
        for (int i = 0, createdCount = 0; i < story.Length; i++)
        {
            UISearchResult.Data data = story[i];
            // Data is a struct, so the release handler is added to this local copy, which is the
            // one handed to factory.Get.
            data.onDelete += (obj) =>
            {
                // Release
                if (factory)
                {
                    factory.Release(obj);
                }
            };

            if (isHistory)
            {
                historyStoryNames.Add(data.name);
            }
            //Story is already in the history list. Don't show in recommend
            else if (isHistory == false && historyStoryNames.Contains(data.name))
            {
                continue;
            }

            UISearchResult result = factory.Get(data);

            if (data.canDelete)
            {
                // Each deletable row counts toward the total that the factory callback in Setup
                // decrements.
                historyActiveCount++;
            }

            if (result != null)
            {
                result.transform.SetParent(parent);
            }

            result.gameObject.SetActive(limit == -1 || (limit > 0 && createdCount < limit));
            createdCount++;
            // The wait lets the new row settle before its parent's layout is rebuilt immediately.
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.ForceRebuildLayoutImmediate(parent as RectTransform);
        }

        onComplete?.Invoke();
    }

    public void OpenAnimationFinished()
    {
        onOpenAnimationFinished?.Invoke();
    }

    /// <summary>
    /// The first count recommend rows are shown and the rest are hidden. The header shows only when
    /// count is above zero.
    /// </summary>
    void SetActiveRecommend(int count)
    {
        if (searchRecommendHeader)
        {
            searchRecommendHeader.SetActive(count > 0);
        }

        // Unity's bool conversion makes this return when the transform is unassigned or destroyed.
        if (searchRecommendParent == false)
        {
            return;
        }

        for (int i = 0; i < searchRecommendParent.childCount; i++)
        {
            Transform child = searchRecommendParent.GetChild(i);

            if (i < count)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator DelaySendSearch(Action sendSearchAction)
    {
        yield return new WaitForSeconds(0.25f);
        sendSearchAction?.Invoke();
    }

    /// <summary>
    /// This deletes the stored history through StorySearchCache and hides the history section. The
    /// rows themselves are not released here.
    /// </summary>
    public void ClearHistory()
    {
        StorySearchCache.ClearHistory();

        if (searchHistoryHeader)
        {
            searchHistoryHeader.gameObject.SetActive(false);
        }

        if (searchHistoryParent)
        {
            searchHistoryParent.gameObject.SetActive(false);
        }
    }
}
