/*
 * Holds a story's episode list and shows it as pages of up to twenty rows, with a page-range
 * selector and display rows that are reused. SetEpisodeDatas must run before Setup, or the
 * two-argument Setup can be used, because Setup reads the list it builds. Setup marks the episode
 * at currentEpisodeIndex as current and reports it through overrideChapterData. It also records
 * the play actions and names for the current and next episode, which callers read through the Get*
 * properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIStoryEpisodeIndex : MonoBehaviour
{
    public struct EpisodeParam
    {
        public int storyId;
        public string label;
        public string episodeName;
        public int readCost;
        public StoryEpisodeDisplay.Status status;
        public System.Action onClicked;

        public EpisodeParam(int storyId, string label, string title, int cost, int status, System.Action onClicked = null)
        {
            this.storyId = storyId;
            this.label = label;
            this.episodeName = title;
            this.readCost = cost;
            // The raw integer is cast straight to the display enum, so the two numberings must
            // match.
            this.status = (StoryEpisodeDisplay.Status)status;
            this.onClicked = onClicked;
        }
    }

    public struct SetupParam
    {
        public int currentEpisodeIndex;
        public System.Action<int, string, string, int> onClicked;
        public System.Action<string, int, StoryContent.RoomStatus> overrideChapterData; // episodeName, cost, status
        public System.Action onClose;
        public System.Action<uint> onUnlockAll;
        public bool isEnded;
    }


    /// <summary>
    /// Stays -1 until episode data with at least one entry is loaded, and is taken from the first
    /// episode only.
    /// </summary>
    private int storyId = -1;

    [SerializeField]
    private GameObject _parentObject;

    [SerializeField]
    private Transform _indexParent;

    [SerializeField]
    private ButtonManager _unlockAllBtn;

    private const int EpisodePerPage = 20;

    [Space(10)]
    [SerializeField]
    private UIEpisodeIndexRangeParent _indexRangeParent;

    [SerializeField]
    private GameObject _episodeIndexDisplayTemplate;

    [Space(10)]
    [SerializeField]
    private ButtonManager _closeButton;

    private readonly List<EpisodeParam> _episodeParams = new List<EpisodeParam>();
    private List<StoryEpisodeDisplay> _episodeDisplayList;

    private System.Action playCurrentEpisodeAction;
    public System.Action GetPlayCurrentEpisodeAction => playCurrentEpisodeAction;

    private System.Action<int, string, string, int> playAction;
    private string currentEpisodeName;
    public string GetCurrentEpisodeName => currentEpisodeName;

    private System.Action playNextEpisode;
    public System.Action GetPlayNextEpisodeAction => playNextEpisode;

    private string nextEpisodeName;
    public string GetNextEpisodeName => nextEpisodeName;

    public bool IsLastEpisode(string epName)
    {
        return _episodeParams[_episodeParams.Count - 1].episodeName == epName;
    }

    public bool IsReadAll()
    {
        if (_episodeParams.Count > 0)
            return _episodeParams.FindIndex(ep => ep.status == StoryEpisodeDisplay.Status.NOT_READ) == -1;
        return false;
    }

    public void SetEpisodeDatas(StoryEpisodeData[] datas)
    {
        _episodeParams.Clear();
        if (datas == null)
        {
            return;
        }

        this.storyId = datas.Length > 0 ? (int)datas[0].story_id : -1;

        foreach (var episodeData in datas)
        {
            // Each lambda captures its own episodeData, because the foreach variable is per
            // iteration. It reads playAction only when clicked, so it uses whatever onClicked the
            // latest Setup stored.
            _episodeParams.Add(new EpisodeParam((int)episodeData.story_id
                , episodeData.label
                , episodeData.title
                , (int)episodeData.read_cost
                , (int)episodeData.status
                , () =>
                {
                    playAction?.Invoke((int)episodeData.story_id
                        , episodeData.label
                        , episodeData.title
                        , (int)episodeData.status == 2 ? 0 : (int)episodeData.read_cost);
                }));
        }
    }

    public void Setup(SetupParam param)
    {
        var index = param.currentEpisodeIndex;
        int episodePerPage = EpisodePerPage;
        if (_unlockAllBtn)
        {
            // Unlock-all shows only for ended stories with at least one episode whose read cost is
            // positive. It is wired before the empty-list check, so it updates even when there are
            // no episodes.
            _unlockAllBtn.gameObject.SetActive(param.isEnded && _episodeParams.FindIndex(x => x.readCost > 0) > -1);
            _unlockAllBtn.AddAndReplaceListener(() => param.onUnlockAll?.Invoke((uint)storyId));
        }
        if (_episodeParams == null || _episodeParams.Count == 0)
        {
            return;
        }

        bool isLastIndex = false;

        playAction = param.onClicked;

        var episodeParamList = new List<EpisodeParam>();

        if (_indexRangeParent != null)
        {
            var episodeParamArray = Utility.SplitEpisodeIndexParam(_episodeParams, episodePerPage);

            var episodeRange = new List<UIEpisodeIndexRangeParent.EpisodeRange>();
            for (int i = 0; i < episodeParamArray.Length; i++)
            {
                // Ranges count from 1 and assume each earlier page holds episodePerPage entries.
                // If the split gives pages of 20, 20 and 5, the ranges are 1–20, 21–40 and 41–45.
                episodeRange.Add(new UIEpisodeIndexRangeParent.EpisodeRange()
                {
                    min = episodePerPage * i + 1,
                    max = episodePerPage * i + episodeParamArray[i].Count
                });
            }



            // Index 45 falls on page 45 / 20 = 2, which is the third page, in slot 45 % 20 = 5.
            var indexPage = index / episodePerPage;
            _indexRangeParent.Setup(episodeRange, indexPage, (i) =>
            {
                // Switching pages only refreshes the rows; the current episode and the stored play
                // actions stay as they are.
                UpdateEpisodeDataDisplay(episodeParamArray[i]);
            });

            episodeParamList = episodeParamArray[indexPage];
        }

        // Rows are created once, episodePerPage of them, and every later Setup and page switch
        // reuses them.
        if (_episodeDisplayList == null)
        {
            _episodeDisplayList = new List<StoryEpisodeDisplay>();
            for (int i = 0; i < episodePerPage; i++)
            {
                var obj = CreateStoryEpisodeDisplay(new EpisodeParam(), _indexParent);
                _episodeDisplayList.Add(obj);
            }
        }

        var currentParam = episodeParamList[Mathf.Clamp((index % episodePerPage), 0, episodeParamList.Count - 1)];
        // EpisodeParam is a struct, so this changes a copy, which is written back into the page
        // list below.
        currentParam.status = isLastIndex ? StoryEpisodeDisplay.Status.READ : StoryEpisodeDisplay.Status.CURRENT;
        playCurrentEpisodeAction = currentParam.onClicked;
        currentEpisodeName = currentParam.episodeName;

        param.overrideChapterData?.Invoke(currentParam.episodeName
            , currentParam.readCost
            , (StoryContent.RoomStatus)(currentParam.status == StoryEpisodeDisplay.Status.CURRENT ? 0 : currentParam.status == StoryEpisodeDisplay.Status.READ ? 2 : 3));

        // The page list is the same object the page-switch callback shows, so the current marker
        // also appears when the user returns to this page.
        episodeParamList[Mathf.Clamp((index % episodePerPage), 0, episodeParamList.Count - 1)] = currentParam;

        // The next episode is looked up by global index in the full list, so it may sit on the
        // following page. When index is the last episode, these fields are not assigned.
        if (index < _episodeParams.Count - 1)
        {
            var next = _episodeParams[index + 1];
            playNextEpisode = next.onClicked;
            nextEpisodeName = next.episodeName;
        }

        UpdateEpisodeDataDisplay(episodeParamList);

        if (_closeButton)
        {
            _closeButton.AddAndReplaceListener(param.onClose);
        }
    }

    public void Setup(StoryEpisodeData[] episodeDatas,SetupParam param)
    {
        SetEpisodeDatas(episodeDatas);
        Setup(param);
    }

    private void UpdateEpisodeDataDisplay(List<EpisodeParam> param)
    {
        if (_episodeDisplayList == null)
        {
            return;
        }

        // Rows past the page's entry count are hidden; a last page of 5 leaves 15 rows inactive.
        for (int i = 0; i < _episodeDisplayList.Count; i++)
        {
            var obj = _episodeDisplayList[i];
            if (i < param.Count)
            {
                var episodeParam = param[i];
                obj.gameObject.SetActive(true);
                obj.Setup(episodeParam.episodeName, episodeParam.readCost, episodeParam.status, episodeParam.onClicked, true);
            }
            else
            {
                obj.gameObject.SetActive(false);
            }
        }
    }

    private StoryEpisodeDisplay CreateStoryEpisodeDisplay(EpisodeParam param, Transform parent, bool showUnderline = true)
    {
        // Returns null when parent, template or _indexParent is missing. It also returns null,
        // after destroying the new instance, when the template has no StoryEpisodeDisplay.
        if (!parent)
        {
            return null;
        }

        if (!_episodeIndexDisplayTemplate)
        {
            return null;
        }

        if (!_indexParent)
        {
            return null;
        }

        var go = Instantiate(_episodeIndexDisplayTemplate, parent);
        if (!go.TryGetComponent<StoryEpisodeDisplay>(out var display))
        {
            Destroy(go);
            return null;
        }

        display.Setup(param.episodeName, param.readCost, param.status, param.onClicked, showUnderline);
        return display;
    }

    public bool IsAllEpisodeUnlocked()
    {
        if (_episodeParams.Count == 0)
        {
            return true;
        }

        return _episodeParams.FindIndex(ep => ep.readCost > 0) == -1;
    }

    public void Show()
    {
        if (_parentObject)
        {
            _parentObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (_parentObject)
        {
            _parentObject.SetActive(false);
        }
    }
}
