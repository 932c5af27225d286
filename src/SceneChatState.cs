/*
 * Scene state for a chat room. It decodes dialog text into room commands, preloads their assets,
 * and then releases them into the history or the pending buffer. The scene calls SceneLoaded to
 * decode and preload the previous dialog. It calls Start to register what happens on ready.
 * Whichever of the two completes second calls OnReady. OnReady runs the caller's action and then
 * decodes and preloads the current dialog into CommandBuffer. Every Preload on the shared
 * preloader opens a loading UI through OnLoading, and closes the oldest one open through OnLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SceneChatState : ISceneState
{
    public GameState GameState { get; }
    public DelegateReceiver Receiver { get; }
    public Database Database { get; }
    public ResourceLoader ResourceLoader { get; }
    public AssetsConfig AssetsConfig { get; }
    public AssetsLoader AssetsLoader { get; }
    public DialogBuilder DialogBuilder { get; }
    public RemoteIAP IAP { get; }
    public RoomResourcePreloader StoryResourcePreloader { get; private set; }
    public string PlayerName { get; }
    public string RoomName { get; }
    public string AvatarId { get; }
    public string Theme { get; }
    /// <summary>
    /// CommandHistory holds commands already shown. CommandBuffer receives commands whose assets
    /// have finished loading and that are still waiting to be shown.
    /// </summary>
    public List<RoomCommand.ICommand> CommandHistory { get; private set; } = new();
    public List<RoomCommand.ICommand> CommandBuffer { get; private set; } = new();
    public List<Sprite> ImageOnExitList { get; private set; } = new();
    public LoadSmooth LoadSmoothObject { get; }
    public StoryStateHelper LocalStoryStateHelper { get; }

    private System.Action onReady;
    private readonly System.Action onStart;
    
    private bool ready;
    private bool started;

    /// <summary>
    /// Close actions of the open loading UIs, oldest first. Each Preload adds one and closes one.
    /// </summary>
    private readonly List<System.Action> loading = new();

    private Action onSceneLoaded;
    private StringBuilder previousDialogBuffer = new();

    public ulong GetStoryId()
    {
        return storyId;
    }

    /// <summary>
    /// If the previous dialog has already finished preloading, ready is set and OnReady runs now.
    /// Otherwise it runs when that preload completes.
    /// </summary>
    public void Start(Action action)
    {
        onReady = action;
        started = true;
        if (ready)
        {
            OnReady();
        }
    }

    /// <summary>
    /// The images must already be preloaded under "Image". A missing one adds a default entry to
    /// the list.
    /// </summary>
    public void SetImageOnExit(RoomCommand.ImageOnExit imageOnExit)
    {
        ImageOnExitList.Clear();
        foreach (var img in imageOnExit.Image)
        {
            ImageOnExitList.Add(StoryResourcePreloader.Get<Sprite>("Image", img));
        }
    }

    public SceneChatState(Param param)
    {
        GameState = param.GameState;
        Receiver = param.Receiver;
        // A preloader passed in is shared as it is, including whatever it has already cached.
        // Otherwise a new one is built without an avatar id.
        if (param.RoomResourcePreloader == null)
        {
            this.StoryResourcePreloader = new RoomResourcePreloader(param.AssetsLoader, param.AssetsConfig);
        }
        else
        {
            this.StoryResourcePreloader = param.RoomResourcePreloader;
        }
        StoryResourcePreloader.OnLoading += Loading;
        StoryResourcePreloader.OnLoaded += Loaded;
        Database = param.Database;
        ResourceLoader = param.ResourceLoader;
        AssetsLoader = param.AssetsLoader;
        DialogBuilder = param.DialogBuilder;
        IAP = param.IAP;
        PlayerName = param.PlayerName;
        RoomName = param.RoomName;
        AvatarId = param.AvatarId;
        LoadSmoothObject = param.LoadSmooth;
        AssetsConfig = param.AssetsConfig;
        // Replacing CommandHistory only happens after every asset of the previous dialog has
        // loaded.
        onSceneLoaded = () =>
        {
            var temp = RoomCommand.Decoder.ChatDecode(param.PreviousDialog, x => Utility.ExcuteFunctionInMessage(x, PlayerName)).ToList();
            StoryResourcePreloader.Preload(temp, () =>
            {
                CommandHistory = temp;
                if (!started)
                {
                    ready = true;
                    return;
                }
                OnReady();
            });
        };
        onStart = () =>
        {
            OnReciveDialog(param.CurrentDialog);
        };
        Theme = param.Theme;
        LocalStoryStateHelper = param.LocalStoryStateHelper;
    }

    public void SceneLoaded()
    {
        onSceneLoaded?.Invoke();
        // Cleared after its first run, so later calls only send the ack.
        onSceneLoaded = null;
        NetworkHelper.SendSceneChatAck();
    }


    private ulong storyId = 0;
    public void SetStoryId(ulong id)
    {
        storyId = id;
    }

    public void Cleanup()
    {
        Receiver.OnChatDialog -= OnReciveDialog;
        Receiver.OnPreviousDialog -= OnRecvPreviousDialog;
        StoryResourcePreloader.OnLoading -= Loading;
        StoryResourcePreloader.OnLoaded -= Loaded;
        if (GameState == null) return;
        var wallet = GameState.GetWallet();
        if (wallet != null)
        {
            wallet.Cleanup();
        }
    }

    private void OnReciveDialog(string data)
    {
        var temp = RoomCommand.Decoder.ChatDecode(data, x => Utility.ExcuteFunctionInMessage(x, PlayerName)).ToList();
        PreloadCommandResource(temp);
    }
    

    public void OnReciveDialog(List<RoomCommand.ICommand> commands)
    {
        PreloadCommandResource(commands);
    }

    private void OnRecvPreviousDialog(string dialog, uint is_last)
    {
        previousDialogBuffer.Append(dialog);
        // Chunks are appended until is_last is non-zero, and only then decoded as one text.
        if (Convert.ToBoolean(is_last))
        {
            var temp = RoomCommand.Decoder.ChatDecode(previousDialogBuffer.ToString(),
                x =>
                {
                    // The text was already taken by ToString, so clearing the buffer from inside
                    // the per-message transform does not change what is being decoded.
                    previousDialogBuffer.Clear();
                    return Utility.ExcuteFunctionInMessage(x, PlayerName);
                }).ToList();
            StoryResourcePreloader.Preload(temp,
                () => CommandHistory.AddRange(temp));
            if (!started)
            {
                ready = true;
                return;
            }

            OnReady();
        }
    }

    private void PreloadCommandResource(List<RoomCommand.ICommand> commands)
    {
        StoryResourcePreloader.Preload(commands, () => CommandBuffer.AddRange(commands));
    }

    private void Loading()
    {
        loading.Add(UILoadingAutoClose.New(null));
    }

    /// <summary>
    /// Closes the oldest loading UI still open. Nothing happens if none is open.
    /// </summary>
    private void Loaded()
    {
        if (loading.Count > 0)
        {
            loading[0].Invoke();
            loading.RemoveAt(0);
        }
    }

    private void OnReady()
    {
        onReady?.Invoke();
        onStart?.Invoke();
    }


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
        public string PlayerName;
        public string RoomName;
        public string PreviousDialog;
        public string CurrentDialog;
        public string AvatarId;
        public string Theme;
        public LoadSmooth LoadSmooth;
        public StoryStateHelper LocalStoryStateHelper;
    }

    void ISceneState.OnCleanup(Action callback)
    {
        callback?.Invoke();
    }
}
