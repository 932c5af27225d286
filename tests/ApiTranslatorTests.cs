using Pritaza;
using Xunit;

public class ApiTranslatorTests : EngineTest
{
    private static void WriteStory(PacketWriter w, uint id, string name)
    {
        w.WriteUint32(id);
        w.WriteString(name);
        w.WriteString("cover/" + id);
        w.WriteString("new");
        w.WriteString("2024-05-01");
        w.WriteLength(2);
        w.WriteString("แม่มด");
        w.WriteString("B");
        w.WriteLength(2);
        w.WriteUint8(3);
        w.WriteUint8(250);
        w.WriteUint8(1);
        w.WriteLength(2);
        w.WriteString("th");
        w.WriteString("en");
    }

    // 1834 scene_home_with_language, written field by field as the server writes it, in through GameConnector's entry point.
    [Fact]
    public void SceneHomeWithLanguageFillsEveryField()
    {
        var w = new PacketWriter(64);
        w.WriteUint16(1834);
        w.WriteLength(1);
        w.WriteString("banner/a");
        w.WriteString("{\"type\":\"story\",\"value\":\"7\"}");
        w.WriteLength(1);
        WriteStory(w, 7, "เรื่องแรก");
        w.WriteLength(2);
        w.WriteString("c1");
        w.WriteString("Romance");
        w.WriteLength(0);
        w.WriteString("c2");
        w.WriteString("Horror");
        w.WriteLength(1);
        WriteStory(w, 300, "Second");
        w.WriteString("fav");
        w.WriteString("Favorite");
        w.WriteLength(0);
        w.WriteString("end");
        w.WriteString("Ended");
        w.WriteLength(1);
        WriteStory(w, 70000, "Third");

        var receiver = new DelegateReceiver();
        HomeStoryData3 home = null;
        receiver.OnSceneHomeWithLanguage += d => home = d;
        ApiTranslator.DispatchPacket(receiver, new PacketReader(w));

        Assert.Equal("{\"type\":\"story\",\"value\":\"7\"}", Assert.Single(home.banner).action);
        var reading = Assert.Single(home.reading);
        Assert.Equal((7u, "เรื่องแรก", "cover/7", "new", "2024-05-01", 1u),
            (reading.story_id, reading.name, reading.image, reading.update_status, reading.update_at, reading.is_light_novel));
        Assert.Equal(new[] { "แม่มด", "B" }, reading.authors);
        Assert.Equal(new[] { 3u, 250u }, reading.statuses);
        Assert.Equal(new[] { "th", "en" }, reading.languages);
        Assert.Equal(new[] { "Romance", "Horror" }, new[] { home.story[0].name, home.story[1].name });
        Assert.Empty(home.story[0].story);
        Assert.Equal(300u, Assert.Single(home.story[1].story).story_id);
        Assert.Equal(("fav", 0), (home.favorite.category_id, home.favorite.story.Length));
        Assert.Equal(("end", 70000u, "Third"), (home.story_ended.category_id, home.story_ended.story[0].story_id, home.story_ended.story[0].name));

        // An unknown code is dropped without an event.
        home = null;
        var unknown = new PacketWriter(0);
        unknown.WriteUint16(65000);
        ApiTranslator.DispatchPacket(receiver, new PacketReader(unknown));
        Assert.Null(home);
    }
}
