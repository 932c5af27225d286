/*
 * Tests for the lobby packets and for the state built from them. LobbyNet encodes a packet by
 * mapping each C# value type to a wire writer, then hands it to ApiTranslator.DispatchPacket. The
 * receiving side is either a bare DelegateReceiver with hooked events or the receiver of a Game
 * started through StartGame. Request builders are checked the other way round, by reading their
 * bytes back in order with PacketReader. ContestVoteDataReachesGameState changes the static story
 * view state and sets it back to Normal at its end.
 */
using System;
using System.Linq;
using System.Reflection;
using Pritaza;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

// Packets in the wire format: byte Uint8, ushort Uint16, uint Uint32, ulong VaryUlong, int array length, string.
public static class LobbyNet
{
    /// <summary>
    /// A packet is a Uint16 message code followed by the fields in order. Returning w as byte[]
    /// relies on PacketWriter converting implicitly to a byte array.
    /// </summary>
    public static byte[] Body(uint code, params object[] fields)
    {
        var w = new PacketWriter(64);
        w.WriteUint16(code);
        Write(w, fields);
        return w;
    }

    private static void Write(PacketWriter w, object[] fields)
    {
        foreach (var f in fields)
        {
            // The C# type decides the encoding, so literals must be typed. For example, 5u is a
            // Uint32, 5UL a VaryUlong and (byte)5 a Uint8, while a plain int is written as an
            // array length, not as a number.
            switch (f)
            {
                case byte b: w.WriteUint8(b); break;
                case ushort s: w.WriteUint16(s); break;
                case uint u: w.WriteUint32(u); break;
                case ulong v: w.WriteVaryUlong(v); break;
                case int n: w.WriteLength(n); break;
                case string s: w.WriteString(s); break;
                // Nested arrays are written in place, so a helper such as Preview2 can pass a
                // whole record as a single field.
                case object[] group: Write(w, group); break;
                // Any other type throws. A null field also lands here and gives a null message.
                default: throw new ArgumentException(f?.GetType().Name);
            }
        }
    }

    /// <summary>
    /// Tests assert right after Recv returns, so they rely on the handlers having run inside
    /// DispatchPacket.
    /// </summary>
    public static void Recv(DelegateReceiver receiver, uint code, params object[] fields) =>
        ApiTranslator.DispatchPacket(receiver, new PacketReader(Body(code, fields)));

    // The reader app as GameInitialize starts it, without the loading scenes of StartGame.
    public static Game StartGame()
    {
        var game = new GameObject("Game").AddComponent<Game>();
        game.Initialize();
        game.SetupSoundSystem(new AudioMixer());
        game.GetGameState().Initialize("", null);
        return game;
    }

    /// <summary>
    /// Only private instance fields declared on the runtime type itself are found. Any other name
    /// makes GetField return null, and SetValue then throws NullReferenceException.
    /// </summary>
    public static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // StoryPreview2: story_id, name, image, update_status, update_at, authors, statuses, is_light_novel.
    public static object[] Preview2(uint id, string name) =>
        new object[] { id, name, "img" + id, "none", "2024-01-02", 0, 0, (byte)0 };
}

public class LobbyTests : EngineTest
{
    /// <summary>
    /// The author and language counts are plain ints, so they go out as lengths before their lists.
    /// The flags are written as a length followed by the flag bytes.
    /// </summary>
    private static object[] PreviewLang(uint id, string status, byte[] flags, byte lightNovel, params string[] langs) =>
        new object[] { id, "S" + id, "img" + id, status, "2024-01-02", 1, "Ann", flags.Length, flags.Select(f => (object)f).ToArray(), lightNovel, langs.Length, langs };

    [Fact]
    public void HomePacketBuildsLobbyModel()
    {
        SceneHomeState home = null;
        var receiver = new DelegateReceiver();
        receiver.OnSceneHomeWithLanguage += data => home = new SceneHomeState(data);
        // Layout of 1834: banners (image, JSON action), continue-reading previews, categories (id,
        // title, previews), then the favorites and ended categories. Of the two categories sent,
        // only hot is expected in categoryData, so the one with no stories is left out.
        LobbyNet.Recv(receiver, 1834,
            1, "banner1", "{\"story\":12,\"url\":\"\"}",
            1, PreviewLang(5, "none", new byte[] { 0, 1 }, 1, "th"),
            2, "hot", "Hot", 1, PreviewLang(6, "new", new byte[] { 1 }, 1, "th", "xx", "en"), "empty", "Empty", 0,
            "fav", "Favorites", 1, PreviewLang(7, "update", new byte[0], 0),
            "end", "Ended", 0);

        var data = home.novelData;
        Assert.Equal(StoryCategoryType.novel, home.category);
        Assert.Equal("banner1", data.banners.Single().Image);
        Assert.Equal(12, data.banners[0].Action.story);
        var reading = data.continueStoryData.StoryData.Single();
        // The continue entry's thumbnail is its image with _continue appended.
        Assert.Equal(("img5_continue", true, false), (reading.Thumbnail, reading.IsHot, reading.IsLightNovel));
        var story = Assert.Single(data.categoryData).Value.StoryData.Single();
        Assert.Equal((6, true, true, StoryEpisodeUpdateStatus.NEW), (story.Id, story.IsNew, story.IsLightNovel, story.UpdateStatus));
        // The unknown code xx is dropped from the sent list th, xx, en, and the order of the rest
        // is kept.
        Assert.Equal(new[] { Database.Language.th, Database.Language.en }, story.Languages);
        Assert.Equal(7, data.favoriteCategoryData.StoryData.Single().Id);
        Assert.Equal("end", data.storyEndedCategoryData.Id);

        // An unknown code is dropped without an event.
        home = null;
        // No handler matches 65000, and dispatch is expected to return without raising an event or
        // throwing.
        LobbyNet.Recv(receiver, 65000);
        Assert.Null(home);
    }

    [Fact]
    public void SearchResultsAreCachedPerQuery()
    {
        var game = LobbyNet.StartGame();
        var cache = game.GetGameState().GetStorySearchCache();
        Assert.Null(cache.Get("love"));

        // 12300 carries the query, a length and Preview2 records, and its answer is stored under
        // that exact query.
        LobbyNet.Recv(game.GetReceiver(), 12300, "love", 1, LobbyNet.Preview2(3, "Love"));
        Assert.Equal("Love", cache.Get("love").Single().name);
        // Lookups match exact queries, and nothing has been stored for war yet.
        Assert.Null(cache.Get("war"));

        // After an empty answer a longer query is known to be empty too, a shorter one is not.
        LobbyNet.Recv(game.GetReceiver(), 12300, "war", 0);
        Assert.Empty(cache.Get("warx"));
        Assert.Null(cache.Get("wa"));
    }

    [Fact]
    public void SearchHistoryKeepsNewestTwentyAcrossRestart()
    {
        // The loop saves S0 to S21, then S5 and S21 are saved again. Re-saving moves an entry to
        // the front instead of duplicating it, so the list starts S21, S5, S20, S19. The cap of 20
        // drops S0 and S1, the two oldest.
        for (int i = 0; i < 22; i++)
            StorySearchCache.SaveHistory("S" + i, i, "img");
        StorySearchCache.SaveHistory("S5", 5, "img");
        StorySearchCache.SaveHistory("S21", 21, "img");
        // Assigning FilePath its own value marks the restart named in the test's title; the loads
        // that follow must find what SaveHistory stored.
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;

        var names = StorySearchCache.LoadHistory(null).Select(d => d.name).ToArray();
        Assert.Equal(new[] { "S21", "S5", "S20", "S19" }, names.Take(4));
        Assert.Equal(20, names.Length);
        Assert.Equal(20, names.Distinct().Count());
        Assert.DoesNotContain("S1", names);

        // S5 sits at index 1 at this point, so its onDelete removes S5.
        StorySearchCache.LoadHistory(null)[1].onDelete(null);
        Assert.DoesNotContain("S5", StorySearchCache.LoadHistory(null).Select(d => d.name));
        StorySearchCache.ClearHistory();
        Assert.Empty(StorySearchCache.LoadHistory(null));
        // Quotes and backslashes must come back unchanged from storage.
        StorySearchCache.SaveHistory("Say \"Hi\" \\o/", 1, "img");
        Assert.Equal("Say \"Hi\" \\o/", StorySearchCache.LoadHistory(null).Single().name);
    }

    [Fact]
    public void ContestVoteDataReachesGameState()
    {
        var game = LobbyNet.StartGame();
        var receiver = game.GetReceiver();
        // 12100 sets the vote dialog's story (name, VaryUlong id, image) and the Contest view
        // state. A 12101 list holding one entry sets the vote-once flag, and 12103's T sets
        // IsHaveContestStory.
        LobbyNet.Recv(receiver, 12100, "Contest", 42UL, "cover");
        LobbyNet.Recv(receiver, 12101, 1, 42u, 1u);
        LobbyNet.Recv(receiver, 12103, "T");

        Assert.Equal(GameState.StoryViewState.Contest, GameState.storyViewState);
        Assert.Equal(("Contest", 42, "cover"), (GameState.voteStoryDialogData.StoryName, GameState.voteStoryDialogData.StoryId, GameState.voteStoryDialogData.Image));
        Assert.True(GameState.isVoteStoryContestOnce);
        Assert.True(game.GetGameState().IsHaveContestStory);

        // An empty 12101 list clears the vote-once flag, and F clears the contest flag.
        LobbyNet.Recv(receiver, 12101, 0);
        LobbyNet.Recv(receiver, 12103, "F");
        Assert.False(GameState.isVoteStoryContestOnce);
        Assert.False(game.GetGameState().IsHaveContestStory);

        // storyViewState is static, so it is set back to Normal here to keep Contest from reaching
        // later tests.
        game.GetGameState().SetStoryViewState(GameState.StoryViewState.Normal);
    }

    // Story 7, to be continued.
    private static readonly object[] StoryPage =
    {
        7u, 70u, (byte)2, "Story", "cover", "Ep 3", 2u, 30u,
        (byte)2, (ushort)40, 1, "end_a", (byte)1, "Ending", "Sub",
        1, "Ann", 1, "romance", 0, (byte)1, "mini",
        1, "g1", 5UL,
        (byte)1, "soon", (byte)0,
        "next", "Next", 1, LobbyNet.Preview2(9, "Nine"),
        "index",
        1, 1UL, 7UL, "Ep 1", "ep1", 1UL, 2UL, 1u,
        "light_novel",
        (byte)20, 1UL, 2, "th", "en",
        "pass", "banner", 2UL, 5UL, 60UL, 0, (byte)1,
        1, (byte)1, 0UL,
        1, 7u, "Chapter 2", "ch2", "img2", 0,
    };

    [Fact]
    public void StoryPagePacketParses()
    {
        object[] args = null;
        var receiver = new DelegateReceiver();
        receiver.OnSceneStoryWithRecommendV5 += (c, view, ep, type, opts, pass, gallery, cp) => args = new object[] { c, view, ep, type, opts, pass, gallery, cp };
        // The 1833 fields reach the handler as eight arguments: content, view type, episodes,
        // story type, options, reader pass, gallery and checkpoint.
        LobbyNet.Recv(receiver, 1833, StoryPage);

        var content = (StoryViewContentNewLobby)args[0];
        Assert.Equal((7u, 70u, 30u, "soon"), (content.story_id, content.asset_id, content.reset_cost, content.to_be_continue_title));
        Assert.Equal((40u, "Ending"), (content.summary.completed, content.summary.ending_title));
        Assert.Equal(9u, content.recommend_next_story.story.Single().story_id);
        Assert.Equal(("index", "light_novel"), ((string)args[1], (string)args[3]));
        Assert.Equal("ep1", ((StoryEpisode)args[2]).episode_datas.Single().label);
        Assert.Equal(new[] { "th", "en" }, ((StoryOptionsWithLanguage)args[4]).languages);
        Assert.Equal((5UL, 1u), (((ReaderPassProgress)args[5]).max, ((ReaderPassProgress)args[5]).active));
        var checkpoint = (StoryCheckpoint)args[7];
        Assert.Equal("ch2", checkpoint.story_checkpoint.Single().label);
        // The checkpoint record ends with a zero count, so user_checkpoint is expected to be empty
        // rather than null.
        Assert.Empty(checkpoint.user_checkpoint);
    }

    // The story page opened from Home marks the story as read by this user, under the key that UIStory reads.
    [Fact]
    public void StoryPageMarksTheReadStoryForTheUser()
    {
        var game = LobbyNet.StartGame();
        SceneManager.LoadScene("Home");
        EngineLoop.Step();
        // 1000 sets the user id to 5, followed by three zero Uint32 and a zero byte, so the
        // read-story key below starts with that id.
        LobbyNet.Recv(game.GetReceiver(), 1000, 5u, 0u, 0u, 0u, (byte)0);
        // The Home scene here holds no SceneHome to show the page.
        Assert.Throws<NullReferenceException>(() => LobbyNet.Recv(game.GetReceiver(), 1833, StoryPage));
        // The key exists even though the page threw, so it is written before the missing SceneHome
        // is reached.
        Assert.True(PlayerPrefs.HasKey("5" + Const.LAST_READ_TO_BE_CONTINUE_PREFIX + "7"));
    }

    /// <summary>
    /// The summary carries a single progress entry, key a with value 3; the caller chooses the
    /// status, the view type string and the languages.
    /// </summary>
    private static SceneStoryState.StateParam StoryParam(uint status, string viewType, params Database.Language[] languages) => new SceneStoryState.StateParam
    {
        UserId = 1, StoryId = 7, Name = "Story", Image = "cover", Favorite = 1, ViewType = viewType, StoryType = "novel", Languages = languages,
        Summary = new StorySummaryV2 { status = status, progress = new[] { new StoryProgress { key = "a", value = 3 } } },
        Info = new StoryInfo { author = new string[0], image_line = new string[0], story_line = new string[0] },
    };

    [Fact]
    public void StoryStateRules()
    {
        var key = "1" + Const.LAST_READ_TO_BE_CONTINUE_PREFIX + "7";
        // With en as the only language, SelectingLanguage is expected to be th. The unknown view
        // type falls back to Normal, Favorite 1 reads as true, and status 0 writes no read key.
        var single = new SceneStoryState(StoryParam(0, "bogus", Database.Language.en));
        Assert.Equal((Database.Language.th, SceneStoryState.StoryViewType.Normal, true), (single.SelectingLanguage, single.ViewType, single.StoryContent.Favorite));
        Assert.Equal(3, single.ProgressionData.Progression.Single().Value);
        Assert.Null(single.RecommendedNextStoryCategoryData);
        Assert.False(PlayerPrefs.HasKey(key));

        // A to-be-continued status writes the key for user 1 and story 7 during construction. With
        // two languages and no stored choice, no language is selected. INDEX matches Index in any
        // letter case.
        var unchosen = new SceneStoryState(StoryParam((uint)StoryContent.StoryStatus.ToBeContinue, "INDEX", Database.Language.th, Database.Language.en));
        Assert.Equal((Database.Language.none, SceneStoryState.StoryViewType.Index), (unchosen.SelectingLanguage, unchosen.ViewType));
        Assert.True(PlayerPrefs.HasKey(key));

        // A choice stored under the story's language key wins over the default selection.
        PlayerPrefs.SetInt(Const.GetStorySelectLanguageKey(7), (int)Database.Language.en);
        Assert.Equal(Database.Language.en, new SceneStoryState(StoryParam(0, "", Database.Language.th, Database.Language.en)).SelectingLanguage);
    }

    [Fact]
    public void GalleryRequestAndAnswer()
    {
        // The gallery request is code 1105, then the story id as a Uint32, then the gallery label.
        var request = new PacketReader(ApiTranslator.CreateGalleryData(7, "g1"));
        Assert.Equal((1105u, 7u, "g1"), (request.ReadUint16(), request.ReadUint32(), request.ReadString()));

        object[] got = null;
        var receiver = new DelegateReceiver();
        receiver.OnGalleryData += (label, unlocked, unlockable, cost, premium) => got = new object[] { label, unlocked, unlockable, cost, premium };
        // Layout of 1903: label, unlocked ids as a length and VaryUlongs, the unlockable byte
        // (delivered as a uint), cost ids, then premium ids.
        LobbyNet.Recv(receiver, 1903, "g1", 2, 0UL, 3UL, (byte)1, 1, 50UL, 1, 4UL);
        Assert.Equal(new object[] { "g1", new ulong[] { 0, 3 }, 1u, new ulong[] { 50 }, new ulong[] { 4 } }, got);

        var unlock = new PacketReader(ApiTranslator.CreateUnlockGalleryImage(7, "g1", 3));
        // The unlock request writes the story id as a VaryUlong and the image as a Uint16, unlike
        // the Uint32 id of the gallery request.
        Assert.Equal((1128u, 7UL, "g1", 3u), (unlock.ReadUint16(), unlock.ReadVaryUlong(), unlock.ReadString(), unlock.ReadUint16()));
    }

    [Fact]
    public void StoryPassFromServer()
    {
        var game = LobbyNet.StartGame();
        var state = game.GetGameState();
        int updates = 0;
        state.SubscribeOnStoryPassUpdate(_ => updates++);

        // 3300 lists story id and status byte pairs. The second packet replaces the whole set, so
        // story 7 disappears, and the subscriber fires once per packet, two times in all.
        LobbyNet.Recv(game.GetReceiver(), 3300, 2, 7u, (byte)1, 8u, (byte)0);
        Assert.Equal((true, false), (state.GetStoryPassData(7).Status, state.GetStoryPassData(8).Status));
        LobbyNet.Recv(game.GetReceiver(), 3300, 1, 8u, (byte)1);
        Assert.Null(state.GetStoryPassData(7));
        Assert.True(state.GetStoryPassData(8).Status);
        Assert.Equal(2, updates);

        LobbyNet.Recv(game.GetReceiver(), 3301, 8u, 3600UL);
        // A cooldown of 3600 s counts from receipt, and the 10 s window covers the time between
        // the packet and the assertion.
        Assert.InRange(state.GetStoryPassCooldownTimer(8).Value, DateTime.Now.AddSeconds(3590), DateTime.Now.AddSeconds(3600));
        // 3302 lists ids with a zero value; that clears the timer of story 8.
        LobbyNet.Recv(game.GetReceiver(), 3302, 1, 8u, 0UL);
        Assert.Null(state.GetStoryPassCooldownTimer(8));
    }

    [Fact]
    public void UnlockAllCost()
    {
        // The unlock-all cost request sends its id as a VaryUlong, while the episodes request uses
        // a Uint32.
        var request = new PacketReader(ApiTranslator.CreateRequestUnlockAllEpisodeCost(7));
        Assert.Equal((1124u, 7UL), (request.ReadUint16(), request.ReadVaryUlong()));
        var episodes = new PacketReader(ApiTranslator.CreateRequestStoryEpisodes(300));
        Assert.Equal((1118u, 300u), (episodes.ReadUint16(), episodes.ReadUint32()));

        (ulong story, ulong cost) got = default;
        var receiver = new DelegateReceiver();
        receiver.OnBuyStoryAllEpisodeCost += (story, cost) => got = (story, cost);
        LobbyNet.Recv(receiver, 1822, 7UL, 300UL);
        Assert.Equal((7UL, 300UL), got);
    }
}
