/*
 * Sets up the Novel scene from the SceneNovelState that SceneLoader hands to the main camera's
 * receiver. OnRecvState stores the state and lets it replay the queued dialog. It then builds the
 * UI from Resources prefabs and passes the parts to the state's controller. It answers the state's
 * back, exit and log events with dialogs and screens, starts the story and asks the server for the
 * story id. OnDestroy undoes the state's hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SceneNovel2 : MonoBehaviour, ISceneStateReceiver<SceneNovelState>
{
    const float DelayImageOnExit = 10f;
    const string UINovelLog = "NewUI/NovelLog";
    const string UINovelBGPath = "NewUI/NovelScreenBack";
    const string UINovelCGPath = "NewUI/NovelScreenCG";
    const string UINovelPath = "NewUI/NovelScreen";
    const string UIBlackBGPath = "NewUI/BlackBG";
    const string CharacterPath = "NewUI/Character";
    const string UIFeedbackRelationPath = "ISP/Prefabs/FeedbackRelationScreen";

    public static void LoadScene(SceneNovelState.StateParam param)
    {
        SceneLoader.LoadScene<SceneNovelState>("Novel", new SceneNovelState(param));
    }

    SceneNovelState state = null;

    SceneFadeUp sceneFadeUp = null;

    /// <summary>
    /// SceneLoaded must run before SetupScene so that the previous and current dialog are in the
    /// controller before state.Start runs.
    /// </summary>
    public void OnRecvState(SceneNovelState state)
    {
        this.state = state;
        this.state.SceneLoaded();
        SetupScene();
        SetupPacketReceiver();
        // The request is sent after SetupPacketReceiver so that the reply reaches OnRecvStoryId.
        NetworkHelper.SendRequestStoryId();
    }

    protected void Awake()
    {
        sceneFadeUp = Utility.NewSceneFadeUp();
    }

    void SetupScene()
    {
        if (sceneFadeUp != null)
        {
            sceneFadeUp.StartFade();
        }

        UINovelBG bg = Instantiate(Resources.Load<GameObject>(UINovelBGPath)).GetComponentInChildren<UINovelBG>();
        UINovelCG cg = Instantiate(Resources.Load<GameObject>(UINovelCGPath)).GetComponent<UINovelCG>();
        UINovelCharacter character = Instantiate(Resources.Load<GameObject>(CharacterPath)).GetComponent<UINovelCharacter>();
        UINovel novel = Instantiate(Resources.Load<GameObject>(UINovelPath)).GetComponent<UINovel>();
        UIFeedbackRelation feedbackRelation = Instantiate(Resources.Load<UIFeedbackRelation>(UIFeedbackRelationPath));
        feedbackRelation.Setup(0.4f);

        state.SetupNovelComponent(novel, bg, cg, character, feedbackRelation, this, state.Plugins);

        state.OnLog += (log, close) =>
        {
            var ui = Instantiate(Resources.Load<GameObject>(UINovelLog)).GetComponent<UINovelLog>();
            if (ui) ui.Setup(log, close);
        };

        // close is wired as the confirm action, so the player leaves only on confirm; cancel does
        // nothing.
        state.OnBack += (close) =>
        {
            state.DialogBuilder.NewConfirmDialog("ออกจากตอน", "คุณต้องการออกจากตอนนี้หรือไม่?", close, null, "ตกลง", "ยกเลิก");
        };

        state.OnExit += (imageList, close) =>
        {
            // When there are exit images, a black background is added and close is handed to the
            // image sequence; with no images the state exits at once.
            if (imageList.Count > 0)
            {
                Instantiate(Resources.Load<GameObject>(UIBlackBGPath));
                StartCoroutine(Utility.PlayImageOnExit(imageList, DelayImageOnExit, close, () => CommandForTest.OnImageOnExit()));
            }
            else
            {
                close?.Invoke();
            }
        };

        state.Start();
    }

    public void SetupPacketReceiver()
    {
        if (state.Receiver == null) return;
        state.Receiver.OnCurrentStoryId += OnRecvStoryId;
    }

    private void OnRecvStoryId(ulong story_id)
    {
        // The unsigned id is cast to int, so an id whose low 32 bits are all ones, such as
        // ulong.MaxValue, becomes -1 and is ignored.
        if (state != null && (int)story_id != -1)
        {
            state.SetStoryId(story_id);
            GameFirebase.StoryBeginChapter((int)story_id, state.RoomName);
        }
    }

    private void OnDestroy()
    {
        state.Cleanup();

        if (state.Receiver == null) return;
        // Unhooked so that the receiver no longer calls into this destroyed component.
        state.Receiver.OnCurrentStoryId -= OnRecvStoryId;
    }
}
