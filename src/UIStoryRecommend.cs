using System;
using UnityEngine;

public class UIStoryRecommend : CloseUIEvent
{
    [SerializeField]
    Transform _storyParent;
    [SerializeField]
    UIRecommendStoryThumbnail _template;
    [SerializeField]
    ButtonManager _closeBtn;
    [SerializeField]
    GameObject _loading;
    public bool Closing { get; private set; }

    public record Param
    {
        public StoryThumbnailData[] datas;
        public Action<Action> onClose;
        public Action onFinished;
    }

    public record StoryThumbnailData
    {
        public string title;
        public string synopsis;
        public UIStoryCategoryGroup.CategoryData[] categoryData;
        public Action<Action<Sprite>> loadThumbnail;
        public Action onClick;
    }

    /// <summary>
    /// Builds one thumbnail per entry and then hides the loading indicator. A null datas array
    /// throws before the close button or onFinished are wired.
    /// </summary>
    public void Setup(Param param)
    {
        foreach (var d in param.datas)
        {
            CreateStoryThumbnail(d);
        }

        if (_closeBtn)
        {
            _closeBtn.AddAndReplaceListener(() =>
            {
                Closing = true;
                param.onClose?.Invoke(() =>
                {
                    DoClose(null);
                });
            }, false);
        }
        param.onFinished?.Invoke();
        SetActiveLoading(false);
    }
    
    void CreateStoryThumbnail(StoryThumbnailData data)
    {
        // Without a template or parent nothing is created, and the entry is dropped without any
        // error.
        if (!_template || !_storyParent)
        {
            return;
        }
        var th = Instantiate(_template, _storyParent);
        th.Setup(data.title, data.synopsis, data.categoryData, data.loadThumbnail, () =>
        {
            SetActiveLoading(true);
            data.onClick?.Invoke();
        });
    }

    void SetActiveLoading(bool active)
    {
        if (_loading)
        {
            _loading.SetActive(active);
        }
    }
}
