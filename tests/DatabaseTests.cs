/*
 * Tests that Database and AssetsConfig read their YAML tables through an addressable bundle built
 * the way the game builds it. Each asynchronous load reports through a callback, and the test
 * steps the engine loop until that callback fires. Tests that change data first copy the shipped
 * bundle folder to a temp directory and point Addressables.RootFolder at the copy. Dispose
 * restores the shipped folder and deletes the copy. Errors are captured from construction onward,
 * so a load that fails can be checked through the logged exception text.
 */
using System;
using System.IO;
using Pritaza;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

public class DatabaseTests : EngineTest
{
    /// <summary>
    /// Read before any test redirects the folder, so Dispose can point Addressables back at the
    /// shipped data.
    /// </summary>
    private readonly string shippedRoot = Addressables.RootFolder;
    private readonly StringWriter log;
    private string root;

    /// <summary>
    /// Capturing starts in the constructor so that errors logged during a load, before any
    /// assertion runs, end up in log.
    /// </summary>
    public DatabaseTests() => log = CaptureErrors();

    public override void Dispose()
    {
        // The shipped folder is restored before the copy is deleted. root stays null in tests that
        // never call CopyShipped, and then the delete is skipped.
        Addressables.RootFolder = shippedRoot;
        if (root != null) Directory.Delete(root, true);
        base.Dispose();
    }

    // Points the bundle folder at a temp copy of the shipped data.
    private string CopyShipped()
    {
        // A new GUID for each call gives every test its own folder, so copies made by different
        // tests never overlap.
        root = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid());
        foreach (var file in Directory.GetFiles(shippedRoot, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps the folder layout: a shipped file at configs/shop.yaml lands
            // at configs/shop.yaml under root.
            var target = Path.Combine(root, Path.GetRelativePath(shippedRoot, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // Returns the new root, so callers can build a path into the copy in one expression.
        return Addressables.RootFolder = root;
    }

    // As Game.Initialize builds it.
    private static AddressableBundleInternal NewBundle() =>
        new AddressableBundleInternal(Game.ADDRESSABLE_BASE_URL, Game.ADDRESSABLE_GAME_ID, BundleEntryPoint.entryPoint.GetEntryPoint());

    [Fact]
    public void LoadsShippedTables()
    {
        var bundle = NewBundle();
        IAddressableBundle.Status? status = null;
        // Initialize answers only through its callback, so status stays null until StepUntil has
        // pumped enough frames.
        bundle.Initialize((s, _) => status = s);
        StepUntil(() => status != null);
        Assert.Equal(IAddressableBundle.Status.Success, status);

        // The database is built only after the bundle reported Success; the data tables and the
        // server list are then loaded one after the other, each awaited before the next call.
        var db = new Database(bundle);
        bool data = false, servers = false;
        db.LoadData(() => data = true);
        StepUntil(() => data);
        db.LoadServerList(() => servers = true);
        StepUntil(() => servers);

        // Each assertion reads a different table (servers, languages, currency, story pass, shop,
        // thumbnails, categories, localize), so a table that fails to load shows up as one
        // specific mismatch.
        var server = db.GetServerData()[0];
        Assert.Equal(("127.0.0.1", 7001), (server.ChannelList[1].Host, server.ChannelList[1].Port));
        Assert.Equal(new[] { Database.Language.th, Database.Language.en }, server.Languages);
        Assert.Equal("เพชร", db.GetCurrencyName(GameType.CurrencyType.Diamond));
        Assert.Equal(100, db.GetStoryPass(1).PriceAmount);
        Assert.Equal(10, db.GetShopData()[Database.ShopCategory.Ticket][0].Quantity);
        Assert.True(db.GetStoryThumbnail(3).isLightNovel);
        Assert.Equal("FF8FB1", db.GetCategoryData("romance").background_color);
        Assert.Equal("Read", Database.GetLocalizeMessage(Database.Language.en, "play_new"));
    }

    [Fact]
    public void MissingTableIsLoggedAndLoadNeverCompletes()
    {
        // With one table deleted, its load is expected to log a FileNotFoundException naming that
        // table and never to call the completion callback.
        File.Delete(Path.Combine(CopyShipped(), "configs", "shop.yaml"));
        var done = false;
        new Database(NewBundle()).LoadData(() => done = true);
        StepUntil(() => log.ToString().Contains("FileNotFoundException: configs/shop"));
        // Thirty more frames after the error give the load time to finish anyway, so the final
        // assertion means it did not complete, not that it was still pending.
        for (var i = 0; i < 30; i++) EngineLoop.Step();
        Assert.False(done);
    }

    [Fact]
    public void MalformedLocalizeFileStillCompletes()
    {
        // An unclosed YAML flow sequence makes the en localize table unreadable.
        File.WriteAllText(Path.Combine(CopyShipped(), "database", "localize", "en.yaml"), "play_new: [");
        var done = false;
        new Database(NewBundle()).LoadData(() => done = true);
        // Loading still completes. The en lookup then returns the key itself, while the th table,
        // which was left intact, still answers.
        StepUntil(() => done);
        Assert.Equal("play_new", Database.GetLocalizeMessage(Database.Language.en, "play_new"));
        Assert.Equal("เริ่มอ่าน", Database.GetLocalizeMessage(Database.Language.th, "play_new"));
    }

    [Fact]
    public void StoryConfigsFallBackToInternalOnlyWhenRequired()
    {
        // Internal configs come from the copied bundle. The story's own configs go under
        // external/7/configs, which the external bundle for asset id 7 reads.
        var internalConfigs = Path.Combine(CopyShipped(), "configs");
        // chat.yaml and chat-frame-object.yaml exist only internally; avatar, sticker and
        // chat-theme exist only for the story.
        File.WriteAllText(Path.Combine(internalConfigs, "chat.yaml"), "name: internal\nbackground: bg_internal\n");
        File.WriteAllText(Path.Combine(internalConfigs, "chat-frame-object.yaml"), "frames: [frame]\n");
        var story = Directory.CreateDirectory(Path.Combine(root, "external", "7", "configs")).FullName;
        File.WriteAllText(Path.Combine(story, "avatar.yaml"), "- {avatar: a1, image: a1, name: หนึ่ง, alt_name: {en: One}}\n");
        File.WriteAllText(Path.Combine(story, "sticker.yaml"), "- {avatar: a1, stickers: [wave]}\n");
        File.WriteAllText(Path.Combine(story, "chat-theme.yaml"), "- {name: night, background: bg_night}\n");

        // As Game.OnRecvSceneStory joins them for asset id 7.
        var bundle = NewBundle();
        var external = new AddressableBundleExternal(Game.ADDRESSABLE_BASE_URL, Game.ADDRESSABLE_GAME_ID, "7",
            ExternalBundleEntryPoint.entryPoint.GetEntryPoint(), "7", "7");
        var config = new AssetsConfig(new RemoteAssetsLoader(external, new ResourceLoader(bundle, null, null)), bundle);
        var done = false;
        config.LoadChatConfig("en", () => done = true);
        StepUntil(() => done);

        // A theme the story defines is used directly. No name, or a name the story lacks, falls
        // back to the internal chat.yaml background.
        Assert.Equal("bg_night", config.GetChatThemeData("night").Background);
        Assert.Equal("bg_internal", config.GetChatThemeData().Background);
        Assert.Equal("bg_internal", config.GetChatThemeData("unknown").Background);
        // The frame list exists only internally and is not picked up, so not every config falls
        // back to the internal copy.
        Assert.False(config.IsChatFrameObject("frame"));
        // The avatar name comes from alt_name for the language passed to LoadChatConfig, en here.
        Assert.Equal("One", config.GetAvatarData("a1").Name);
        Assert.True(config.IsAnimateSticker(config.GetAnimateSticker("me", "a1"), "wave"));

        // A story with no avatars yet still finishes loading.
        File.WriteAllText(Path.Combine(story, "avatar.yaml"), "");
        // Reset before the second load, so StepUntil waits for the new callback and not the old
        // one.
        done = false;
        new AssetsConfig(new RemoteAssetsLoader(external, new ResourceLoader(bundle, null, null)), bundle).LoadChatConfig("en", () => done = true);
        StepUntil(() => done);
    }
}
