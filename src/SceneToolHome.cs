/*
 * Home scene of the story editor tool. OnRecvState takes the shared services, builds a local-file
 * asset loader and calls SetupScene. SetupScene instantiates the UI, settles the avatar name, and
 * runs two actions through a LoadQueue: one builds episode buttons from story nodes, the other
 * builds gallery buttons and a per-title gallery cache. The queue's completion callback then
 * passes those lists to the home UI. Picking an episode asks for confirmation, loads its data and
 * config, and switches to a novel or chat scene. Changing the room label or the next-room toggle
 * reloads this scene through the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritaza;
using Pritaza.Network;
using UnityEngine;

public class SceneToolHome : MonoBehaviour, ISceneStateReceiver<SceneToolHomeState>
{
    [SerializeField] private UIEditorHome _ui = null;

    private ResourceLoader _resourceLoader;
    private DialogBuilder _dialogBuilder;
    private ToolAssetsLoader _assetsLoader;
    private AddressableBundleInternal _internalbundle;
    private StoryStateHelper _storyStateHelper;
    private SceneToolHomeState _state;
    /// <summary>
    /// Keyed by gallery title and read by getGalleryParams. The first entry for a title is kept,
    /// and later entries with the same title are ignored.
    /// </summary>
    private Dictionary<string, UIGallery2.GalleryParam[]> _galleryParamCache = new();
    /// <summary>
    /// One instance serves every episode launch from this scene and is passed on into the scene
    /// that gets loaded.
    /// </summary>
    private readonly LoadSmooth LoadSmooth = new();

    /// <summary>
    /// PlayerPrefs key holding the avatar name entered in the tool when the story info has none.
    /// </summary>
    private const string avatarNameSaveKey = "tool_avatar_name";
    
    /// <summary>
    /// Loads the scene named "Editor". The state object carries the services to OnRecvState.
    /// </summary>
    public static void LoadScene(EditorController controller, GameState gameState, ResourceLoader resourceLoader, DialogBuilder dialogBuilder, AddressableBundleInternal internalBundle)
    {
        SceneLoader.LoadScene("Editor", new SceneToolHomeState(controller, gameState, resourceLoader, dialogBuilder, internalBundle));
    }

    /// <summary>
    /// The services are copied before SetupDataLoader, because the local loader uses _dialogBuilder
    /// for its missing-data notice. SetupScene runs last because it relies on _assetsLoader and
    /// _state.
    /// </summary>
    public void OnRecvState(SceneToolHomeState state)
    {
        _state = state;
        _resourceLoader = state.ResoruceLoader;
        _dialogBuilder = state.DialogBuilder;
        var dataLoader = SetupDataLoader();
        _assetsLoader = new ToolAssetsLoader(dataLoader);
        _internalbundle = state.InternalBundle;

        _storyStateHelper = new StoryStateHelper();

        SetupScene();
    }
    
    private void SetupScene()
    {
        BGMPlayerHelper.StopBGM();
        // Without a UI prefab, nothing is built and no loading starts.
        if (!_ui) return;

        var ui = Instantiate(_ui);
        var uiHeader = ui.GetHeader();

        _assetsLoader.LoadStoryInfo(info =>
        {
            var avatarName = info.avatar.name;
            // A name in the story info wins and is not marked as dynamic.
            if (!string.IsNullOrEmpty(avatarName))
            {
                _state.SetAvatarName(avatarName);
            }
            else
            {
                // When the story info has no name, the saved preference is read. If that is also
                // empty, the name dialog is shown, and the name the user enters is saved through
                // SaveAvatarName.
                var savedName = PlayerPrefs.GetString(avatarNameSaveKey);
                if (string.IsNullOrEmpty(savedName))
                {
                    ShowSetupAvatarNameDialog(name =>
                    {
                        SaveAvatarName(name);
                    });
                }
                _state.SetIsDynamicAvatarName(true);
                SaveAvatarName(savedName);
            }
        });

        // Back returns to the Home page with the logo header. Name edits made in the header are
        // persisted through SaveAvatarName.
        uiHeader.Setup(new UIEditorHomeHeader.SetupParam
        {
            backAction = () =>
            {
                ui.ShowPage(UIEditorHome.Page.Home);
                uiHeader.SetPage(UIEditorHomeHeader.Page.Logo);
            },
            state = _state,
            updateAvatarName = (name) =>
            {
                SaveAvatarName(name);
            },
        });
        uiHeader.SetPage(UIEditorHomeHeader.Page.Logo);

        var epParams = new List<UIEpisodeChoice.Param>();
        var collectionParams = new List<UICollectionButton.Param>();

        // Each action receives an onComplete it must call. The queue's final callback reads the
        // epParams and collectionParams lists these actions fill.
        var actions = new List<Action<Action>>() {
            onComplete =>
            {
                _storyStateHelper.LoadStory(_assetsLoader, nodes =>
                {
                    // A new plugin list is created per story load and is passed only to novel
                    // scenes.
                    var plugins = new List<StoryPlayerPlugin>()
                    {
                        new StoryVariableEditor(),
                        new GameSpeedSetter(),
                    };

                    // Nodes missing a title, file name, type or label are skipped without any
                    // message.
                    void AddNode(StoryRoomNode node)
                    {
                        if (string.IsNullOrEmpty(node.title) ||
                            string.IsNullOrEmpty(node.fileName) ||
                            string.IsNullOrEmpty(node.type) ||
                            string.IsNullOrEmpty(node.label)) return;

                        var param = new UIEpisodeChoice.Param
                        {
                            episodeName = node.title,
                            cost = node.cost,
                            onClicked = () =>
                            {
                                // Only the confirm action launches the episode. Cancel passes
                                // null, so nothing happens.
                                _dialogBuilder.NewConfirmDialog(
                                    "เข้าเล่นเนื้อเรื่อง",
                                    $"ต้องการ|เข้า|เล่น|เนื้อเรื่อง|ตอน <color=#0FA4CD>{node.title}</color> |ใช่|หรือ|ไม่|",
                                    () =>
                                    {
                                        // The room label is recorded in the story state helper
                                        // before the episode data is loaded.
                                        _storyStateHelper.EnterRoom(node.label);
                                        var fileName = node.fileName;
                                        var type = node.type;
                                        var title = node.title;
                                        var label = node.label;
                                        var theme = node.theme;
                                        // The node fields are copied into locals that the nested
                                        // callbacks capture.
                                        _assetsLoader.LoadEpisodeData(fileName, current_dialog =>
                                        {
                                            // The previous dialog is always empty here, so the
                                            // scene receives only the loaded episode text as its
                                            // current dialog.
                                            var previous_dialog = "";
                                            var assetsConfig = new AssetsConfig(_assetsLoader, _internalbundle);
                                            var avatarId = "me";
                                            var assetsLoader = _assetsLoader;
                                            // Each launch gets a fresh DialogBuilder for the new
                                            // scene. The "me" avatar id is shared by the preloader
                                            // and the scene.
                                            var dialogBuilder = new DialogBuilder(_resourceLoader);
                                            var preloader = new RoomResourcePreloader(assetsLoader, assetsConfig, avatarId);
                                            // Receives the result from LoadSmooth. When it is
                                            // false, no fade or scene change happens and the user
                                            // stays on this scene.
                                            Action<bool> callback = (v) =>
                                            {
                                                if (v)
                                                {
                                                    Utility.NewSceneFadeDown(() =>
                                                    {
                                                        var param = new SceneLoading.Param(() =>
                                                        {
                                                            // Type strings are compared exactly. "novel" opens
                                                            // the novel scene with the plugins, and "chat" opens
                                                            // the chat scene with the room title and theme.
                                                            if (type.Equals("novel"))
                                                            {
                                                                SceneNovel2.LoadScene(new SceneNovelState.StateParam()
                                                                {
                                                                    ResourceLoader = _resourceLoader,
                                                                    RoomResourcePreloader = preloader,
                                                                    GameState = _state.GameState,
                                                                    AssetsConfig = assetsConfig,
                                                                    AssetsLoader = assetsLoader,
                                                                    DialogBuilder = dialogBuilder,
                                                                    PlayerName = _state.AvatarName,
                                                                    PreviousDialog = previous_dialog,
                                                                    CurrentDialog = current_dialog,
                                                                    DisbleBack = false,
                                                                    AvatarId = avatarId,
                                                                    LoadSmooth = LoadSmooth,
                                                                    Plugins = plugins,
                                                                    LocalStoryStateHelper = _storyStateHelper,
                                                                });
                                                            }
                                                            else if (type.Equals("chat"))
                                                            {
                                                                SceneChat2.LoadScene(new SceneChatState.Param()
                                                                {
                                                                    ResourceLoader = _resourceLoader,
                                                                    GameState = _state.GameState,
                                                                    AssetsLoader = assetsLoader,
                                                                    AssetsConfig = assetsConfig,
                                                                    RoomResourcePreloader = preloader,
                                                                    DialogBuilder = dialogBuilder,
                                                                    PlayerName = _state.AvatarName,
                                                                    RoomName = title,
                                                                    PreviousDialog = previous_dialog,
                                                                    CurrentDialog = current_dialog,
                                                                    AvatarId = avatarId,
                                                                    LoadSmooth = LoadSmooth,
                                                                    Theme = theme,
                                                                    LocalStoryStateHelper = _storyStateHelper,
                                                                });
                                                            }
                                                        }, true, true);
                                                        SceneLoading.LoadScene(
                                                            param: param,
                                                            loadingTasks: new LoadingTaskDelegate[] {
                                                                (mono, callback, _) =>
                                                                {
                                                                    // The single loading task loads the novel or chat
                                                                    // config for "th" and passes the loading screen's
                                                                    // callback through to it.
                                                                    if (type.Equals("novel"))
                                                                        assetsConfig.LoadNovelConfig("th", callback);
                                                                    else if (type.Equals("chat"))
                                                                        assetsConfig.LoadChatConfig("th", callback);
                                                                },
                                                            }
                                                        );
                                                    });
                                                }
                                            };
                                            // Starts LoadSmooth with the node label and an empty
                                            // second argument. Its result decides, through
                                            // callback, whether the scene switch happens.
                                            if (type.Equals("novel"))
                                                LoadSmooth.LoadSceneNovel(label, "", callback);
                                            else if (type.Equals("chat"))
                                                LoadSmooth.LoadSceneChat(label, "", callback);
                                        });
                                    },
                                    null,
                                    "ตกลง",
                                    "ยกเลิก"
                                );
                            }
                        };
                        epParams.Add(param);
                    }
                    // While the next-room condition is active, only the room from GetStoryRoom is
                    // listed. Otherwise every valid node is listed.
                    if (_storyStateHelper.IsActiveNextRoomCondition)
                    {
                        AddNode(_storyStateHelper.GetStoryRoom());
                    }
                    else
                    {
                        foreach (var node in nodes)
                        {
                            AddNode(node);
                        }
                    }

                    onComplete?.Invoke();
                });
            },
            onComplete =>
            {
                _assetsLoader.LoadGalleryData(collection =>
                {
                    // A null collection throws, so onComplete for this action is never called.
                    if (collection == null)
                        throw new Exception($"ไม่สามารถอ่าน Gallery data ได้\ncollection:{collection}");

                    foreach (var dictOption in collection)
                    {
                        if (dictOption == null) continue;

                        var name = "";
                        var imageName = "";
                        var collectCount = 0;
                        // Each field is read in its own try, so a bad value only logs an error and
                        // leaves its default of "" or 0.
                        try
                        {
                            if (dictOption.ContainsKey("title")) name = dictOption["title"].ToString();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"[Gallery] ข้อมูล title ไม่ถูกต้อง\n{e.Message}");
                        }
                        try
                        {
                            if (dictOption.ContainsKey("image")) imageName = dictOption["image"].ToString();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"[Gallery] ข้อมูล image ไม่ถูกต้อง\n{e.Message}");
                        }
                        try
                        {
                            if (dictOption.ContainsKey("collect"))
                            {
                                // CollectMax is the number of entries in the "collect" list. For
                                // example, a list of 3 gives 3, and any other type leaves 0.
                                if (dictOption["collect"] is List<object>)
                                    collectCount = (dictOption["collect"] as List<object>).Count;
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"[Gallery] ข้อมูล collect ไม่ถูกต้อง\n{e.Message}");
                        }

                        collectionParams.Add(new UICollectionButton.Param
                        {
                            Name = name,
                            CollectCount = 0,
                            CollectMax = collectCount,
                            LoadImage = callback =>
                            {
                                _assetsLoader.LoadGallery(imageName, sprite =>
                                {
                                    callback?.Invoke(sprite);
                                });
                            },
                            Callback = () =>
                            {
                                if (uiHeader) uiHeader.SetPage(UIEditorHomeHeader.Page.Back);
                            },
                        });

                        List<UIGallery2.GalleryParam> options = new List<UIGallery2.GalleryParam>();
                        string galleryTitle = "";
                        if (dictOption.ContainsKey("collect") && dictOption["collect"] is List<object>)
                        {
                            foreach (var collection2 in dictOption["collect"] as List<object>)
                            {
                                // Entries that are not dictionaries are skipped.
                                if (collection2 is Dictionary<object, object>)
                                {
                                    var collect = collection2 as Dictionary<object, object>;
                                    // Key priority is image, then cg, with mini_cg as the
                                    // fallback. cg maps to BACKGROUND, image to IMAGE, and
                                    // anything else to MINICG. For example, {"cg": "x"} zooms into
                                    // "x" as BACKGROUND and loads the thumbnail "x_thumb" through
                                    // LoadCG.
                                    var type = collect.ContainsKey("image") ? "image" : collect.ContainsKey("cg") ? "cg" : "mini_cg";
                                    var imageType = type.Equals("cg") ? AssetsConfig.ImageWithThumb.ImageType.BACKGROUND : type.Equals("image") ? AssetsConfig.ImageWithThumb.ImageType.IMAGE : AssetsConfig.ImageWithThumb.ImageType.MINICG;
                                    options.Add(new UIGallery2.GalleryParam
                                    {
                                        Callback = () => UIZoomImage.New(collect[type].ToString(), imageType, _assetsLoader),
                                        LoadThumbnail = (callback) =>
                                        {
                                            if (collect.ContainsKey("image") || collect.ContainsKey("cg"))
                                            {
                                                // Image and cg entries both load a "_thumb" variant
                                                // through LoadCG. mini_cg loads the full name
                                                // through LoadMiniCG.
                                                _assetsLoader.LoadCG(collect[type]?.ToString() + "_thumb", callback);
                                            }
                                            else if (collect.ContainsKey("mini_cg"))
                                            {
                                                _assetsLoader.LoadMiniCG(collect["mini_cg"].ToString(), callback);
                                            }
                                        },
                                        Unlock = true,
                                    });
                                }
                            }
                            // The cache key is the title, or "" when the title is missing. Entries
                            // without a "collect" list never reach this point, so getGalleryParams
                            // returns null for them.
                            if (dictOption.ContainsKey("title"))
                                galleryTitle = dictOption["title"].ToString();
                            if (_galleryParamCache.ContainsKey(galleryTitle) == false)
                                _galleryParamCache.Add(galleryTitle, options.ToArray());
                        }
                    }
                    onComplete?.Invoke();
                });
            },
        };
        var queue = new LoadQueue(actions, () =>
        {
            // The home UI is set up only when the instantiated object carries a UIEditorHome
            // component.
            if (ui.TryGetComponent<UIEditorHome>(out var uiHome))
            {
                uiHome.Setup(new UIEditorHome.Param
                {
                    onClearClick = () => { },
                    storyThumbnail = callback =>
                    {
                        // The story thumbnail always loads the asset named "cover".
                        _assetsLoader.LoadCover("cover", callback: sprite => { callback.Invoke(sprite); });
                    },
                    episodeParams = epParams,
                    collectionParams = collectionParams,
                    getGalleryParams = name =>
                    {
                        if (_galleryParamCache.TryGetValue(name, out var cache))
                        {
                            return cache;
                        }
                        return null;
                    },
                    onActiveNextRoomConditionChanged = toggle =>
                    {
                        // Toggling the condition, or selecting a label, updates the state helper
                        // and then reloads the whole editor scene, which rebuilds every list
                        // above.
                        _storyStateHelper.UpdateActiveNextRoomCondition(toggle);
                        _state.Controller.LoadEditorScene();
                    },
                    isActiveNextRoomCondition = _storyStateHelper.IsActiveNextRoomCondition,
                    roomLabel = new UIEditorHome.RoomLabelData()
                    {
                        current = _storyStateHelper.CurrentLabel,
                        availableLabels = _storyStateHelper.storyRoomLebel.Keys.ToArray(),
                        onSelect = selectedLabel =>
                        {
                            _storyStateHelper.SetCurrentLabel(selectedLabel);
                            _state.Controller.LoadEditorScene();
                        }
                    }
                });
            }
        });
        queue.StartLoad();
    }

    /// <summary>
    /// Always returns the local file loader, given the dialog builder so it can show the
    /// missing-data notice.
    /// </summary>
    private IDataLoader SetupDataLoader()
    {
        return new LocalDataLoader(_dialogBuilder);
    }

    /// <summary>
    /// Loads the "CreateName" UI and routes its warnings to notice dialogs. The dialog is placed on
    /// the Window sorting layer, and both its back action and the Android back button are disabled,
    /// so the dialog closes only through the name callback.
    /// </summary>
    private void ShowSetupAvatarNameDialog(Action<string> callback)
    {
        const string resourceName = "CreateName";
        _resourceLoader.LoadAndNewUI(resourceName, createNameObj =>
        {
            var setName = createNameObj.GetComponent<UICreateNameNew>();
            if (setName != null)
            {
                setName.Setup(new UICreateNameNew.Param()
                {
                    OnCreateName = callback,
                    OnWarnEnterName = () =>
                    {
                        _dialogBuilder.NewNoticeDialog("กรุณากรอกชื่อตัวละคร", "", null);
                    },
                    OnWarnSpecialChar = () =>
                    {
                        _dialogBuilder.NewNoticeDialog("ห้ามใช้อักขระพิเศษในการตั้งชื่อ", "", null);
                    },
                    OnWarnOverCharCountLimit = () =>
                    {
                        _dialogBuilder.NewNoticeDialog("กรุณากรอกชื่อไม่เกิน 8 ตัวอักษร", "", null);
                    },
                });
            }
            Utility.SetSortingLayer(createNameObj.GetComponent<Canvas>(),
                Utility.SortingLayers.Window);
            createNameObj.GetComponent<UIDialogBase>().RemoveBackAction();
            AndroidBackButton.SetEnableAndroidBack(false);
        }, null);
    }

    /// <summary>
    /// Shared by the name dialog and by header edits. It stores the name in PlayerPrefs and updates
    /// the scene state.
    /// </summary>
    private void SaveAvatarName(string name)
    {
        PlayerPrefs.SetString(avatarNameSaveKey, name);
        _state.SetAvatarName(name);
    }
}
