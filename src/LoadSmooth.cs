/*
 * Tracks which scene and dialog state was last loaded so that loading the same one again can be
 * skipped. setup subscribes to the receiver's dialog and scene events, and cleanup unsubscribes
 * them. Each received dialog is decoded with the decoder chosen by the latest LoadScene* call, and
 * its final choice or end command becomes the stored state. LoadScene tells its callback whether a
 * real load is needed and, when it is not, replays the last selected choice. Scene-home and story
 * events clear all stored data.
 */
using System;
using System.Linq;
using UnityEngine;

public class LoadSmooth
{
    public class Data
    {
        public string name { get; set; }
        public string last_state { get; set; }
    }

    private DelegateReceiver Receiver = null;

    private readonly Data LastData = new Data();

    /// <summary>
    /// -1 means no choice is stored to replay.
    /// </summary>
    private int LastChoice = -1;

    private Action<uint> OnChoiceComplete = null;

    private System.Func<string, RoomCommand.ICommand[]> DecodeFunc = null;

    public string LastState => LastData.last_state;

    /// <summary>
    /// Stored as the state when a dialog ends with an end command.
    /// </summary>
    private const string STATE_END = "!@#$end";

    /// <summary>
    /// Must run before cleanup, which dereferences Receiver.
    /// </summary>
    public void setup(DelegateReceiver receiver)
    {
        Receiver = receiver;
        Receiver.OnNovelDialog += OnRecvDialog;
        Receiver.OnChatDialog += OnRecvDialog;
        Receiver.OnSceneHomeWithLanguage += OnRecvSceneHome;
        Receiver.OnSceneStoryWithRecommendV5 += OnRecvSceneStoryWithRecommend;
    }

    public void cleanup()
    {
        Receiver.OnNovelDialog -= OnRecvDialog;
        Receiver.OnChatDialog -= OnRecvDialog;
        Receiver.OnSceneHomeWithLanguage -= OnRecvSceneHome;
        Receiver.OnSceneStoryWithRecommendV5 -= OnRecvSceneStoryWithRecommend;
    }

    /// <summary>
    /// DecodeFunc is set before loading so dialogs arriving afterwards are decoded in this scene's
    /// format.
    /// </summary>
    public void LoadSceneNovel(string name, string last_state, Action<bool> on_complete)
    {
        DecodeFunc = (dialog) => { return RoomCommand.Decoder.NovelDecode(dialog); };
        LoadScene(name, last_state, on_complete);
    }

    public void LoadSceneChat(string name, string last_state, Action<bool> on_complete)
    {
        DecodeFunc = (dialog) => { return RoomCommand.Decoder.ChatDecode(dialog); };
        LoadScene(name, last_state, on_complete);
    }

    public void LoadSceneLightNovel(string name, string last_state, Action<bool> on_complete)
    {
        DecodeFunc = (dialog) => { return RoomCommand.Decoder.LightNovelDecode(dialog); };
        LoadScene(name, last_state, on_complete);
    }

    /// <summary>
    /// The callback gets true when the name or state differs from the stored one, meaning a load is
    /// needed. Loading "a"/"s1" twice passes false the second time and, if a choice was stored,
    /// calls OnChoiceComplete with it again. The new name and state are stored in either case.
    /// </summary>
    private void LoadScene(string name, string last_state, Action<bool> on_complete)
    {
        var compare_result = CompareData(name, last_state);

        on_complete?.Invoke(!compare_result);

        if (compare_result && LastChoice >= 0)
        {
            OnChoiceComplete?.Invoke((uint)LastChoice);
        }

        LastData.last_state = last_state;
        LastData.name = name;
    }

    private void Reset()
    {
        LastData.last_state = null;
        LastData.name = null;
        LastChoice = -1;
        OnChoiceComplete = null;
        DecodeFunc = null;
    }

    /// <summary>
    /// The choice and its callback are kept so a later matching LoadScene can replay them; the
    /// callback also runs at once.
    /// </summary>
    public void OnSelectChoice(uint v, Action<uint> action)
    {
        LastChoice = (int)v;
        OnChoiceComplete = action;
        action?.Invoke(v);
    }

    /// <summary>
    /// Returns false when no name is stored or names differ; otherwise last_state must be non-null,
    /// since Equals is called on it.
    /// </summary>
    private bool CompareData(string name, string last_state)
    {
        if (LastData.name == null || !LastData.name.Equals(name))
        {
            return false;
        }
        Debug.Log($"{LastData.last_state} {last_state}");

        return last_state.Equals(LastData.last_state);
    }

    /// <summary>
    /// Only the last decoded command counts. Choice commands yield their State and an end command
    /// yields STATE_END. Anything else gives null, as do a missing DecodeFunc and an empty or null
    /// decode.
    /// </summary>
    private string GetLastState(string dialog)
    {
        var channelDialogs = DecodeFunc?.Invoke(dialog)?.ToList();

        if (channelDialogs != null && channelDialogs.Count > 0)
        {
            var dialogInfo = channelDialogs[channelDialogs.Count - 1];
            if (dialogInfo is RoomCommand.NovelChoiceCommand)
            {
                return ((RoomCommand.NovelChoiceCommand)dialogInfo).State;
            }
            else if (dialogInfo is RoomCommand.ChatChoiceCommand)
            {
                return ((RoomCommand.ChatChoiceCommand)dialogInfo).State;
            }
            else if (dialogInfo is RoomCommand.EndRoomCommand)
            {
                return STATE_END;
            }
        }

        return null;
    }

    /// <summary>
    /// Null or empty states leave stored data untouched; a new state drops LastChoice so an old
    /// choice is not replayed.
    /// </summary>
    private void OnRecvDialog(string dialog)
    {
        var state = GetLastState(dialog);
        if (string.IsNullOrEmpty(state))
        {
            return;
        }
        LastData.last_state = state;
        LastChoice = -1;
    }

    private void OnRecvSceneHome(HomeStoryData3 novelData)
    {
		Debug.Log("reset from recv scene home");
		Reset();
    }

    private void OnRecvSceneStoryWithRecommend(StoryViewContentNewLobby content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptionsWithLanguage opts, ReaderPassProgress readerPassProgress, GalleryUnlockData[] galleryUnlockData, StoryCheckpoint storyCheckpoint)
    {
		Debug.Log("reset from recv scene homeWithRecommend");
		Reset();
    }
}
