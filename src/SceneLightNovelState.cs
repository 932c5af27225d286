/*
 * Carries the services and inputs for the light-novel scene and prepares its content. After the
 * scene reports loaded, the room command text is decoded and preloaded, and the resulting commands
 * reach the scene through Start. Start and preload completion may arrive in either order; the
 * ready and started flags make whichever comes second invoke the registered action. Preloader
 * loading events open and close loading overlays until OnCleanup unsubscribes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DML.Gameindy.Scripts;
using UnityEngine;
using static Utility;
using RoomCommand;

public class SceneLightNovelState : ISceneState
{
    /// <summary>
    /// Input bundle that the constructor copies into the read-only properties; NextEpisodeDetail
    /// becomes ShortStoryDetail.
    /// </summary>
    public struct Param
    {
        public GameState GameState;
        public DelegateReceiver Receiver;
        public Database Database;
        public ResourceLoader ResourceLoader;
        public AssetsLoader AssetsLoader;
        public AssetsConfig AssetsConfig;
        public RoomResourcePreloader RoomResourcePreloader;
        public DialogBuilder DialogBuilder;
        public RemoteIAP IAP;
        public string RoomName;
        public string RoomCommands;
        public LoadSmooth LoadSmooth;
        public int CurrentIndex;
        public StoryEpisodeData[] EpisodeDatas;
        public StoryCategory RecommendStories;
        public ShortStoryDetail NextEpisodeDetail;
        public bool IsStoryEnd;
    }

    public GameState GameState { get; }
    public DelegateReceiver Receiver { get; }
    public Database Database { get; }
    public ResourceLoader ResourceLoader { get; }
    public AssetsConfig AssetsConfig { get; }
    public AssetsLoader AssetsLoader { get; }
    public DialogBuilder DialogBuilder { get; }
    public StoryCategory RecommendStories { get; }
    public StoryEpisodeData[] EpisodeDatas { get; }
    public RemoteIAP IAP { get; }
    public RoomResourcePreloader StoryResourcePreloader { get; private set; }
    public string RoomName { get; }
    public int CurrentIndex { get; }
    public ShortStoryDetail ShortStoryDetail { get; }
    public LoadSmooth LoadSmoothObject { get; }
    /// <summary>
    /// Empty until preload finishes, then replaced by the decoded command list.
    /// </summary>
    public List<ICommand> CommandBuffer { get; private set; } = new List<ICommand>();
    public List<Sprite> ImageOnExitList { get; private set; } = new List<Sprite>();

    public bool IsStoryEnd { get; private set; }

    /// <summary>
    /// If preload has already completed, the action runs immediately; otherwise the preload
    /// callback calls OnReady later.
    /// </summary>
    public void Start(Action action)
    {
        onReady = action;
        started = true;

        if (ready)
            OnReady();
    }

    public void SetImageOnExit(RoomCommand.ImageOnExit imageOnExit)
    {
        // Replaces rather than appends; each name is resolved through the preloader's Image
        // lookup.
        ImageOnExitList.Clear();
        foreach (var imageName in imageOnExit.Image)
        {
            ImageOnExitList.Add(StoryResourcePreloader.Get<Sprite>("Image", imageName));
        }
    }
    
    /// <summary>
    /// Close actions for the open loading overlays, kept in the order they were opened.
    /// </summary>
    readonly List<Action> loading = new List<Action>();
    
    private Action onReady;
    private readonly Action onStart;
    private bool ready;
    private bool started;

    public SceneLightNovelState(Param param)
    {
        GameState = param.GameState;
        Receiver = param.Receiver;
        Database = param.Database;
        ResourceLoader = param.ResourceLoader;
        AssetsLoader = param.AssetsLoader;
        DialogBuilder = param.DialogBuilder;
        RecommendStories = param.RecommendStories;
        CurrentIndex = param.CurrentIndex;
        EpisodeDatas = param.EpisodeDatas;
        ShortStoryDetail = param.NextEpisodeDetail;
        IAP = param.IAP;

        RoomName = param.RoomName;
        LoadSmoothObject = param.LoadSmooth;

        // A preloader passed in is reused; otherwise a new one is built from the assets loader and
        // config.
        if (param.RoomResourcePreloader == null)
            StoryResourcePreloader = new RoomResourcePreloader(param.AssetsLoader, param.AssetsConfig);
        else
            StoryResourcePreloader = param.RoomResourcePreloader;
        
        AssetsConfig = param.AssetsConfig;

        StoryResourcePreloader.OnLoading += Loading;
        StoryResourcePreloader.OnLoaded += Loaded;
        
        // Deferred until SceneLoaded, so decoding and preloading start only once the scene is up;
        // the decoder gets null as its second argument.
        onSceneLoaded = () =>
        {
            var commands = RoomCommand.Decoder.LightNovelDecode(param.RoomCommands, null).ToList();
            StoryResourcePreloader.Preload(commands, () =>
            {
                CommandBuffer = commands;

                if (!started)
                    ready = true;
                else
                    OnReady();
            }, null);
        };

        IsStoryEnd = param.IsStoryEnd;
    }
    
    private Action onSceneLoaded;

    public void SceneLoaded()
    {
        onSceneLoaded?.Invoke();
        // Cleared so a repeated SceneLoaded call does not decode and preload again; the
        // acknowledgement is still sent on every call.
        onSceneLoaded = null;
        
        NetworkHelper.SendSceneChatAck();
    }

    void Loading()
    {
        loading.Add(UILoadingAutoClose.New(null));
    }

    void Loaded()
    {
        // Each Loaded closes the oldest open overlay; a Loaded with none open does nothing.
        if (loading.Count > 0)
        {
            loading[0]();
            loading.RemoveAt(0);
        }
    }
    
    private void OnReady()
    {
        onReady?.Invoke();
        onStart?.Invoke();
    }

    void ISceneState.OnCleanup(Action callback)
    {
        // The handlers are removed before the callback so a reused preloader no longer opens
        // overlays for this state.
        StoryResourcePreloader.OnLoading -= Loading;
        StoryResourcePreloader.OnLoaded -= Loaded;
        callback?.Invoke();
    }
}
