/*
 * Drives the editor home screen. Setup wires a Param of callbacks and data into optional
 * serialized widgets, spawns episode and collection entries from templates and fills a room-label
 * dropdown. Pages are GameObjects indexed by the Page enum. ShowPage and ShowObjPage compare the
 * requested page with currentPage to decide how to switch and which page to hide afterwards.
 * Collection buttons open the gallery page and fill it only after the switch completes.
 */
using System.Collections.Generic;
using Pritaza.UIKit;
using UnityEngine;

public class UIEditorHome : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image _storyThumbnail;
    [SerializeField]
    private UnityEngine.UI.Toggle _activeNextRoomConditionToggle;
    [SerializeField]
    private UnityEngine.UI.Dropdown _selectRoomLabel;
    [SerializeField]
    private ButtonManager _clearDataBtn;

    [Header("Collection")]
    [SerializeField]
    private Transform _collectionParent;
    [SerializeField]
    private UICollectionButton _collectionTemplate;

    [Header("Episode")]
    [SerializeField]
    private Transform _episodeParent;
    [SerializeField]
    private UIEpisodeChoice _episodeTemplate;


    [Header("Gallery")]
    [SerializeField]
    private UIGallery2 _gallery;

    /// <summary>
    /// Indexed by (int)Page, so entries must follow the enum order Home, Gallery, StoryParams;
    /// navigation treats a higher enum value as going forward.
    /// </summary>
    [SerializeField]
    private UIFadeTransition[] _pages;
    private Page currentPage = Page.Home;

    [SerializeField]
    private UIEditorHomeHeader _header;

    [SerializeField]
    private UIToolVersion _versionTemplate;
    
    /// <summary>
    /// Maps each dropdown option index to its label so the change listener can report the label
    /// rather than the index.
    /// </summary>
    private Dictionary<int, string> _roomLabelIndexes = new Dictionary<int, string>();

    public UIEditorHomeHeader GetHeader() { return _header; }

    public void Setup(Param param)
    {
        if(_clearDataBtn)
        {
            _clearDataBtn.AddAndReplaceListener(param.onClearClick);
        }

        if (_storyThumbnail)
        {
            // The thumbnail is fetched through the caller's callback, so the sprite may arrive
            // after Setup returns.
            param.storyThumbnail(sprite =>
            {
                _storyThumbnail.sprite = sprite;
            });
        }

        if (_activeNextRoomConditionToggle)
        {
            // The initial state is assigned before the listener is added, so setting it does not
            // report a change back to the caller.
            _activeNextRoomConditionToggle.isOn = param.isActiveNextRoomCondition;
            _activeNextRoomConditionToggle.onValueChanged.AddListener((toggle) =>
                {
                    param.onActiveNextRoomConditionChanged?.Invoke(toggle);
                }
            );
        }

        if (_episodeTemplate && param.episodeParams != null)
        {
            foreach(UIEpisodeChoice.Param episodeParam in param.episodeParams)
            {
                var episode = Instantiate(_episodeTemplate, _episodeParent);
                episode.Setup(episodeParam);
            }
        }

        if (_collectionTemplate && param.collectionParams != null)
        {
            foreach(UICollectionButton.Param collParam in param.collectionParams)
            {
                var collectionButton = Instantiate(_collectionTemplate, _collectionParent);
                // Shown as count over max, e.g. CollectCount 3 and CollectMax 10 give "3/10"; the
                // same string is passed on to the gallery.
                var collectionCount = $"{collParam.CollectCount}/{collParam.CollectMax}";
                collectionButton.Setup(
                    name: collParam.Name, 
                    count: collectionCount, 
                    loadImage: collParam.LoadImage, 
                    callback: () =>
                    {
                        // Gallery data is requested when the button is clicked, keyed by
                        // collection name, and is null if no provider was given.
                        var galleryParams = param.getGalleryParams?.Invoke(collParam.Name);
                        // The gallery is filled and the collection callback run only after the
                        // page switch reports completion.
                        ShowPage(Page.Gallery, onComplete: () => {
                            if(_gallery)
                            {
                                _gallery.Setup(new UIGallery2.Param()
                                {
                                    CollectionCount = collectionCount,
                                    CollectionName = collParam.Name,
                                    GalleryParams = galleryParams
                                });
                            }
                            collParam.Callback?.Invoke();
                        });
                    }, new(false, 0));
            }
        }

        if(_selectRoomLabel && param.roomLabel.availableLabels != null)
        {
            if(param.isActiveNextRoomCondition)
            {
                _selectRoomLabel.gameObject.SetActive(true);
                int currentIndex = 0;
                _roomLabelIndexes.Clear();
                _selectRoomLabel.ClearOptions();
                // The options and the index map are rebuilt together, so index i of the dropdown
                // names availableLabels[i].
                for (int i = 0; i < param.roomLabel.availableLabels.Length; i++)
                {
                    var label = param.roomLabel.availableLabels[i];
                    _selectRoomLabel.options.Add(new UnityEngine.UI.Dropdown.OptionData(label));
                    _roomLabelIndexes.Add(i, label);

                    // If current matches no label the selection stays at 0; with duplicate labels
                    // the last match wins. E.g. labels A, B, C with current B select index 1.
                    if(label == param.roomLabel.current)
                    {
                        currentIndex = i;
                    }
                }
                // Set before the listener is attached so the initial value does not call onSelect;
                // RefreshShownValue then updates the caption for the rebuilt options.
                _selectRoomLabel.value = currentIndex;
                _selectRoomLabel.RefreshShownValue();
                _selectRoomLabel.onValueChanged.AddListener((index) => 
                {
                    if(_roomLabelIndexes.TryGetValue(index, out var value))
                    {
                        param.roomLabel.onSelect?.Invoke(value);
                    }
                });
            }
            else
            {
                _selectRoomLabel.gameObject.SetActive(false);
            }

        }

        // Version
        if (_versionTemplate != null && FindFirstObjectByType(typeof(UIToolVersion)) == null) // ตรวจสอบให้แน่ใจว่าไม่มีใน scene
        {
            // Kept across scene loads; the scene check above stops a second copy when Setup runs
            // again.
            var version = Instantiate(_versionTemplate);
            version.SetVersionText(Const.TOOL_VERSION);
            DontDestroyOnLoad(version);
        }
    }

    public enum Page
    {
        Home,
        Gallery,
        StoryParams
    }

    public struct Param
    {
        public System.Action onClearClick;
        public System.Action<System.Action<Sprite>> storyThumbnail;
        public List<UIEpisodeChoice.Param> episodeParams;
        public List<UICollectionButton.Param> collectionParams;
        public System.Func<string, UIGallery2.GalleryParam[]> getGalleryParams;
        public System.Action<bool> onActiveNextRoomConditionChanged;
        public bool isActiveNextRoomCondition;
        public RoomLabelData roomLabel;
    }

    public struct RoomLabelData
    {
        public string current;
        public string[] availableLabels;
        public System.Action<string> onSelect;
    }

    /// <summary>
    /// Switches pages without fading the incoming one. Going back, the target is shown and the old
    /// page is faded out through HidePage if it has an entry. Going forward, any fade on the target
    /// is stopped and the old page is deactivated.
    /// </summary>
    public void ShowObjPage(Page page, System.Action onComplete = null)
    {
        if (currentPage > page)
        {
            if (_pages[(int)currentPage] != null)
            {
                ActiveObjPage(page, true, () => HidePage(currentPage, onComplete));
            }
            else
            {
                ActiveObjPage(page, true, () => { ActiveObjPage(currentPage, false); onComplete?.Invoke(); });
            }
        }
        else if (currentPage < page)
        {
            if (_pages[(int)page] != null)
            {
                UIFadeTransitionHelper.StopFade(_pages[(int)page]);
            }
            ActiveObjPage(page, true, () => { ActiveObjPage(currentPage, false); onComplete?.Invoke(); });
        }
        else if (currentPage == page)
        {
            ActiveObjPage(page, true, onComplete);
        }
    }
    public void HideObjPage(Page page)
    {
        ActiveObjPage(page, false);
    }

    private void ActiveObjPage(Page page, bool active, System.Action callback = null)
    {
        // Requests for pages beyond the array, or when no pages are assigned, do nothing and skip
        // the callback.
        if (_pages != null && (int)page < _pages.Length)
        {
            _pages[(int)page].gameObject.SetActive(active);
            // The callback runs before currentPage is updated, so lambdas that read currentPage
            // still see the previous page; ShowObjPage and ShowPage rely on this to hide the old
            // page.
            callback?.Invoke();
            if (active)
            {
                currentPage = page;
            }
        }
    }

    public void ShowPage(Page page, System.Action onComplete = null)
    {
        if (_pages != null && (int)page < _pages.Length)
        {
            if (currentPage > page)
            {
                // onComplete runs once the previous page has faded out.
                ActiveObjPage(page, true, () => HidePage(currentPage, onComplete));
            }
            else if (currentPage < page)
            {
                // The old page is captured because currentPage is updated right away, before the
                // fade-in finishes and its callback hides the previous page.
                var previous = currentPage;
                _pages[(int)page].FadeIn(() =>
                {
                    ActiveObjPage(previous, false);
                    onComplete?.Invoke();
                });
                currentPage = page;
            }
            else if (currentPage == page)
            {
                _pages[(int)page].FadeIn(() =>
                {
                    onComplete?.Invoke();
                });
                currentPage = page;
            }

        }
    }

    public void HidePage(Page page, System.Action onComplete = null)
    {
        if (_pages != null && (int)page < _pages.Length)
        {
            UIFadeTransitionHelper.FadeOut(_pages[(int)page], () => onComplete?.Invoke());
        }
    }

}
