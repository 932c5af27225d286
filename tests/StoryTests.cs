/*
 * Tests for the story script decoders, choice and goto handling, condition checks and story room
 * navigation. Further classes cover novel room packet handling and SceneLoader cleanup order.
 * Scripts are YAML strings decoded into ICommand arrays. After a choice, LocalStoryHelper passes
 * the next commands to the callback given in Setup, and the tests follow goto commands by asking
 * for the commands from each label in turn. Story variables are set through static
 * LocalStoryVariable calls, so Dispose removes them, clears the helper data and restores the
 * working directory that the tool story test changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using RoomCommand;
using Xunit;

public class StoryTests : EngineTest
{
    private readonly string cwd = Directory.GetCurrentDirectory();
    private string root;
    private List<ICommand> sent;

    public override void Dispose()
    {
        // The working directory is restored before root is deleted, so the process never sits
        // inside a folder that is being removed.
        Directory.SetCurrentDirectory(cwd);
        if (root != null) Directory.Delete(root, true);
        // love and hate are set through static calls and would otherwise reach later tests.
        LocalStoryVariable.Remove("love");
        LocalStoryVariable.Remove("hate");
        LocalStoryHelper.ClearData();
        base.Dispose();
    }

    /// <summary>
    /// Choosing Stay adds 2 to love and goes to stay; the conditional goto then takes good because
    /// 2 &gt;= 2. Choosing Go with love unset fails love &gt; 5 and falls through to go, whose
    /// lines end at end_room.
    /// </summary>
    private const string NovelRoom = @"
- background: room
- msg: Hi {me}
  character: ann
- choice:
  - msg: Stay
    goto: stay
    update: [love += 2]
  - msg: Go
    goto: [stay if love > 5, go]
  character: ann
  state: s1
- label: stay
- msg: Glad
  character: ann
- goto: [good if love >= 2, go]
- label: go
- msg: Bye
  character: ann
- type: end_room
- label: good
  msg: Good end
  character: ann
";

    // As NovelPlayer and SceneNovelState join them: decode, show the choice, choose, follow each goto.
    private List<ICommand> Choose(int index)
    {
        // The function passed in fills {me} in the message text.
        var first = Decoder.NovelDecode(NovelRoom, x => Utility.ExcuteFunctionInMessage(x, "Nok"));
        Assert.Equal("Hi Nok", ((NovelMessageCommand)first[1]).Message);
        var choice = Assert.IsType<NovelChoiceCommand>(first.Last());
        Assert.Equal("s1", choice.State);
        // The choice data must be set before ChooseChoice; the commands of the chosen branch then
        // arrive in sent through the Setup callback.
        LocalStoryHelper.SetChoiceData(choice.Choice);
        LocalStoryHelper.ChooseChoice(index);
        var all = new List<ICommand>(sent);
        // all already holds the first batch. While a batch ends in a goto, the commands from its
        // label are fetched and appended; a plain goto carries the label, and a conditional one
        // picks it through GetLabel.
        for (var batch = sent.ToArray(); batch.LastOrDefault() is GotoCommand || batch.LastOrDefault() is GotoWithConditionCommand; all.AddRange(batch))
            batch = LocalStoryHelper.GetCommandUntilAskFromLabel(batch.Last() is GotoCommand g ? g.label : ((GotoWithConditionCommand)batch.Last()).GetLabel());
        return all;
    }

    [Fact]
    public void NovelChoiceAndConditionPickTheNextPart()
    {
        LocalStoryHelper.Setup(new LocalStoryHelper.SetupParam { onReceiveCommandsCallback = c => sent = c, storyType = LocalStoryHelper.StoryType.NOVEL });

        var stay = Choose(0);
        // The chosen line is shown as spoken by me.
        Assert.Equal("me", ((NovelMessageCommand)stay[0]).Character);
        Assert.Equal(new[] { "Stay", "Glad", "Good end" }, stay.OfType<NovelMessageCommand>().Select(m => m.Message));
        Assert.IsType<EndRoomCommand>(stay.Last());
        // 2 comes from the Stay choice's love += 2.
        Assert.Equal(2, LocalStoryVariable.Get("love").value);

        // Removed so that the Go path sees love unset.
        LocalStoryVariable.Remove("love");
        var go = Choose(1);
        Assert.Equal(new[] { "Go", "Bye" }, go.TakeWhile(c => c is not EndRoomCommand).OfType<NovelMessageCommand>().Select(m => m.Message));
        // A choice may leave out its state.
        Assert.Null(((NovelChoiceCommand)Decoder.NovelDecode("- choice: [{msg: Ok, goto: go}]\n  character: ann\n").Single()).State);
    }

    [Fact]
    public void ChatRoomDecodesAndAnswersAsMe()
    {
        LocalStoryHelper.Setup(new LocalStoryHelper.SetupParam { onReceiveCommandsCallback = c => sent = c, storyType = LocalStoryHelper.StoryType.CHAT });
        var commands = Decoder.ChatDecode(@"
- msg: Hey {me}, how are you doing today? Long time no see!
  avatar: me
- msg: short
  avatar: ann
  frame: pink
  style: bold
- sys: '{me} joined'
- sticker: wave
  avatar: ann
  delay: 2
- choice:
  - msg: Fine
    goto: end
  avatar: me
  state: c1
- msg: never shown
  avatar: ann
- label: end
- msg: See you
  avatar: ann
", x => Utility.ExcuteFunctionInMessage(x, "Nok"));

        var me = (ChatMessageCommand)commands[0];
        // Messages from me get the frame default-me. Delay is expected at 2.6 s for this long line
        // and 1 s for the short one.
        Assert.Equal(("Hey Nok, how are you doing today? Long time no see!", "default-me", 2.6f), (me.Message, me.Frame, me.Delay));
        var ann = (ChatMessageCommand)commands[1];
        Assert.Equal(("pink", 1f, "bold"), (ann.Frame, ann.Delay, ann.Style.Single()));
        // System messages are expected to get the frame system.
        Assert.Equal(("Nok joined", "system"), (((ChatSystemMessageCommand)commands[2]).Message, ((ChatSystemMessageCommand)commands[2]).Frame));
        Assert.Equal(2f, ((ChatStickerCommand)commands[3]).Delay);
        var choice = Assert.IsType<ChatChoiceCommand>(commands.Last());
        // Decoding stops at the choice, so the message after it is not among the five commands.
        Assert.Equal(5, commands.Length);

        LocalStoryHelper.SetChoiceData(choice.Choice);
        LocalStoryHelper.ChooseChoice(0);
        Assert.Equal("Fine", ((ChatMessageCommand)sent[0]).Message);
        // The reply to the choice is followed by a goto, and asking from its label skips the
        // message in between.
        var next = LocalStoryHelper.GetCommandUntilAskFromLabel(((GotoCommand)sent[1]).label);
        Assert.Equal("See you", ((ChatMessageCommand)next[0]).Message);
        Assert.IsType<EndRoomCommand>(next.Last());
        // A choice may leave out its state.
        Assert.Null(((ChatChoiceCommand)Decoder.ChatDecode("- choice: [{msg: Ok, goto: end}]\n  avatar: me\n").Single()).State);
    }

    [Fact]
    public void LightNovelPageDecodesByTypeAndSkipsUnknown()
    {
        var log = CaptureErrors();
        var commands = Decoder.LightNovelDecode(@"
- type: light_novel_msg
  msg: Once upon a time
- type: light_novel_msg
  msg: The end
  align: Center
- type: image
  image: cover
  width: 300
- type: novel_msg
  msg: not a page type
- msg: no type at all
- type: checkpoint
", null);

        // Expected: only the light_novel_msg, image and checkpoint entries become commands.
        // novel_msg is logged as invalid, and the entry without a type does not appear.
        Assert.Equal(4, commands.Length);
        // Without align the message is expected as left-indent, and Center comes back lowercase.
        Assert.Equal(("Once upon a time", "left-indent"), (((LightNovelMessageCommand)commands[0]).Message, ((LightNovelMessageCommand)commands[0]).Align));
        Assert.Equal("center", ((LightNovelMessageCommand)commands[1]).Align);
        var img = (LightNovelImgCommand)commands[2];
        // A given width makes IsDefaultWidth false, while a missing height leaves IsDefaultHeight
        // true.
        Assert.Equal((300f, false, true), (img.Width, img.IsDefaultWidth, img.IsDefaultHeight));
        Assert.IsType<CheckpointCommand>(commands[3]);
        Assert.Contains("Invalid Command novel_msg", log.ToString());
    }

    [Fact]
    public void LightNovelFooterRecommendsUpToThreeStories()
    {
        var novel = new GameObject("LightNovel").AddComponent<UILightNovel>();
        var template = new GameObject("Recommend").AddComponent<UICategory>();
        var stories = new GameObject("Stories").transform;
        // Reflection fills the private template fields, as a scene would. The children are counted
        // under the category's parent.
        LobbyNet.SetField(template, "storyTemplate", new GameObject("Story"));
        LobbyNet.SetField(template, "parent", stories);
        LobbyNet.SetField(novel, "recommendStoryTemplate", template);
        LobbyNet.SetField(novel, "footerContainer", new GameObject("Footer").transform);

        var recommended = Enumerable.Range(1, 4).Select(i => new StoryPreview { story_id = (uint)i, name = "S" + i, update_status = "none" });
        // Four stories are passed, and only three children are expected.
        novel.AddRecommendStory(5, new StoryCategory { name = "More", story = recommended.ToArray() }, null, null);
        Assert.Equal(3, stories.childCount);
    }

    [Fact]
    public void MalformedNovelEntriesTakeTheErrorPath()
    {
        var log = CaptureErrors();
        // Three commands are expected: a shake, an effect and an end room. Each malformed part is
        // expected to leave a log line; the entry with no known key logs an empty type.
        var commands = Decoder.NovelDecode("- nothing: here\n- shake: up\n- type: effect\n  effect: {rain: 1, snow: lots}\n- ending: true\n");

        Assert.Equal(ShakeCommand.Position.Me, ((ShakeCommand)commands[0]).Shake);
        // The unreadable snow value is dropped, while rain 1 is kept as true.
        Assert.Equal(("rain", true), ((EffectCommand)commands[1]).Effect.Single());
        Assert.IsType<EndRoomCommand>(commands[2]);
        Assert.Equal(3, commands.Length);
        var text = log.ToString();
        Assert.Contains("Invalid Command \n", text.Replace("\r", ""));
        Assert.Contains("Invalid Command ending", text);
        Assert.Contains("shake position invalid up", text);
        Assert.Contains("effect value invalid lots", text);

        // A repeated label throws ArgumentException, and the hate and love condition throws.
        Assert.Throws<ArgumentException>(() => Decoder.NovelDecode("- label: a\n- label: a\n"));
        Assert.Throws<Exception>(() => StoryConditionHelper.CheckCondition("hate and love >= 2"));
    }

    /// <summary>
    /// Expected with love 2 and hate 1: stranger = 0 or love = 2 is false even though love = 2
    /// holds, while love &gt; stranger is true.
    /// </summary>
    [Theory]
    [InlineData("", true)]
    [InlineData("love >= 2", true)]
    [InlineData("love > 2", false)]
    [InlineData("love <= 1", false)]
    [InlineData("hate < love", true)]
    [InlineData("love != 2 or hate = 1", true)]
    [InlineData("love = 2 and hate > 1 or love != 3", true)]
    [InlineData("love = 2 and hate > 1", false)]
    [InlineData("stranger = 0 or love = 2", false)]
    [InlineData("love > stranger", true)]
    public void ConditionRules(string condition, bool expected)
    {
        // Set before each case; Dispose removes both names.
        LocalStoryVariable.SetVariableValue("love", 2);
        LocalStoryVariable.SetVariableValue("hate", 1);
        Assert.Equal(expected, StoryConditionHelper.CheckCondition(condition));
    }

    [Fact]
    public void ToolStoryPicksTheNextRoom()
    {
        root = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(root, "Data", "story"));
        Directory.CreateDirectory(Path.Combine(root, "a", "b"));
        // story.yaml sits under root/Data/story, while the working directory becomes root/a/b;
        // ToolAssetsLoader is expected to find the file from there.
        File.WriteAllText(Path.Combine(root, "Data", "story", "story.yaml"), @"
- novel: ep1-file
  title: One
  label: ep1
- chat: ep2-file
  title: Two
  label: ep2
  theme: blue
- goto:
  - ep3a if love > 2
  - ep3b
- novel: ep3a-file
  title: Three A
  label: ep3a
  cost: {type: diamond, value: 5}
- novel: extra1-file
  title: Extra One
- novel: extra2-file
  title: Extra Two
- ending: true
- novel: ep3b-file
  title: Three B
  label: ep3b
");
        Directory.SetCurrentDirectory(Path.Combine(root, "a", "b"));
        var loader = new ToolAssetsLoader(new LocalDataLoader());

        var helper = new StoryStateHelper();
        List<StoryRoomNode> rooms = null;
        helper.LoadStory(loader, r => rooms = r);
        // Five rooms are expected: ep1, ep2, ep3a, one room with an empty label, then ep3b. The
        // goto and ending entries give no room.
        Assert.Equal(new[] { "ep1", "ep2", "ep3a", "", "ep3b" }, rooms.Select(r => r.label));
        Assert.Equal(("chat", "ep2-file", "blue"), (rooms[1].type, rooms[1].fileName, rooms[1].theme));
        // The cost type diamond is expected as 1.
        Assert.Equal((1u, 5u), (rooms[2].cost.type, rooms[2].cost.value));
        Assert.Equal("ep1", helper.GetStoryRoom().label);

        // Entering ep2 before the next-room condition is active leaves CurrentLabel empty.
        helper.EnterRoom("ep2");
        Assert.Equal("", helper.CurrentLabel);
        // With the condition active, exiting ep1 moves to ep2. Exiting ep2 takes the goto: with
        // love unset it picks ep3b, and with love 3 > 2 it picks ep3a.
        helper.UpdateActiveNextRoomCondition(true);
        helper.EnterRoom("ep1");
        helper.ExitRoom();
        Assert.Equal("ep2", helper.CurrentLabel);
        helper.ExitRoom();
        Assert.Equal("ep3b", helper.CurrentLabel);
        helper.SetCurrentLabel("ep2");
        LocalStoryVariable.SetVariableValue("love", 3);
        helper.ExitRoom();
        Assert.Equal("ep3a", helper.CurrentLabel);

        // A fresh helper is expected to come back with the active flag and ep3a as its room, so
        // the progress outlives the instance.
        var reloaded = new StoryStateHelper();
        reloaded.LoadStory(loader, _ => { });
        Assert.True(reloaded.IsActiveNextRoomCondition);
        Assert.Equal("Three A", reloaded.GetStoryRoom().title);
        // ep3b is the last room, so exiting it keeps ep3b current.
        reloaded.EnterRoom("ep3b");
        reloaded.ExitRoom();
        Assert.Equal("ep3b", reloaded.CurrentLabel);
    }
}

// A novel room's state as Game.OnRecvSceneNovel builds it, on the game's receiver.
public class NovelRoomTests : ShopAndRewardsTest
{
    /// <summary>
    /// The room is built on the game's own receiver, so packets sent through Recv reach its
    /// handlers.
    /// </summary>
    private SceneNovelState NewRoom() => new SceneNovelState(new SceneNovelState.StateParam
    {
        GameState = State, Receiver = Game.GetReceiver(), Database = Game.GetDatabase(), ResourceLoader = Game.GetResourceLoader(),
        DialogBuilder = Game.GetDialogBuilder(), IAP = Game.GetIAP(), RoomResourcePreloader = new RoomResourcePreloader(null, null), PreviousDialog = "", CurrentDialog = "",
    });

    [Fact]
    public void EndOfEpisodeReachesTheRoomUntilItsCleanup()
    {
        var overlay = AddLoadingOverlay();
        var room = NewRoom();
        // 1909 for story 7 ends an episode.
        void ShowPlayNext() => RecvLogged(1909, w => { w.WriteUint32(7); w.WriteVaryUlong(2); w.WriteVaryUlong(0); w.WriteUint8(0); });

        UILoading.Show();
        ShowPlayNext();
        // The live room hid the loading overlay.
        Assert.False(overlay.activeSelf);

        // After Cleanup the room no longer handles 1909, so the overlay shown again stays up.
        room.Cleanup();
        UILoading.Show();
        ShowPlayNext();
        Assert.True(overlay.activeSelf);
    }

    // In the reader app (no story tool) the room acks its scene, and leaving it sends exit_room.
    [Fact]
    public void ReaderAppRoomAcksItsSceneAndLeavesThroughTheServer()
    {
        AddLoadingOverlay();
        NewRoom().SceneLoaded();
        // SceneLoaded sends exactly one 1006.
        Assert.Single(Sent(1006));

        // 1029 with 0 leads to the exit_room request 1202, which goes out only after some frames,
        // so the test steps until it appears.
        Recv(1029, w => w.WriteUint8(0));
        StepUntil(() => Sent(1202).Count == 1);
    }

    [Fact]
    public void HomeForgetsTheLastRoomState()
    {
        var receiver = new DelegateReceiver();
        var smooth = new LoadSmooth();
        smooth.setup(receiver);
        var fresh = new List<bool>();
        // Loading the same label and state again reports it not fresh. The 1834 home packet then
        // resets this, so the third load is fresh again.
        smooth.LoadSceneNovel("ep1", "s1", fresh.Add);
        smooth.LoadSceneNovel("ep1", "s1", fresh.Add);
        // This home packet carries no banners, continue entries or categories, only empty
        // favorites and ended categories.
        LobbyNet.Recv(receiver, 1834, 0, 0, 0, "fav", "Favorites", 0, "end", "Ended", 0);
        smooth.LoadSceneNovel("ep1", "s1", fresh.Add);
        Assert.Equal(new[] { true, false, true }, fresh);
    }
}

// Scene changes go through SceneLoader, which cleans up each scene before the next one loads.
public class SceneChangeTests : EngineTest
{
    /// <summary>
    /// Records its own name on cleanup and calls back at once, so the loader can go on.
    /// </summary>
    private class Room : ISceneState
    {
        public readonly List<string> Cleaned;
        public readonly string Name;
        public Room(string name, List<string> cleaned) => (Name, Cleaned) = (name, cleaned);
        public void OnCleanup(Action callback) { Cleaned.Add(Name); callback(); }
    }

    // What each scene's main camera carries.
    private class RoomReceiver : MonoBehaviour, ISceneStateReceiver<Room>
    {
        public void OnRecvState(Room state) { }
    }

    private static void AddCamera(Scene scene, LoadSceneMode mode)
    {
        // Each loaded scene gets a camera tagged MainCamera that carries a RoomReceiver.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<RoomReceiver>();
    }

    [Fact]
    public void BackToBackChangesCleanUpTheSceneInBetween()
    {
        // The handler is added so every scene loaded in this test gets its camera, and it is
        // removed in finally so other tests are not affected.
        SceneManager.sceneLoaded += AddCamera;
        try
        {
            var cleaned = new List<string>();
            SceneLoader.LoadScene("Home", new Room("Home", cleaned));
            // The second load is asked for before the first finishes. Home is expected to be
            // cleaned up once, and Story is not cleaned while it is the active scene.
            SceneLoader.LoadScene("Story", new Room("Story", cleaned));
            StepUntil(() => SceneManager.GetActiveScene().name == "Story");
            Assert.Equal(new[] { "Home" }, cleaned);
        }
        finally
        {
            SceneManager.sceneLoaded -= AddCamera;
        }
    }
}
