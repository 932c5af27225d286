/*
 * Checks settings, name entry and checkpoint slots. LobbyNet starts a game and feeds it packets.
 * Settings packet 1103 sets the mixer volumes, vibration and text speeds. SentSetting encodes the
 * resulting state as packet 1008, so the tests compare what goes out with what came in. The name
 * and slot tests build UI components directly, filling their serialized fields through
 * LobbyNet.SetField before calling them.
 */
using System;
using System.Linq;
using Pritaza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : EngineTest
{
    /// <summary>
    /// Reads the seven variable-length values after code 1008, in the same order as packet 1103.
    /// </summary>
    private static ulong[] SentSetting(GameState state)
    {
        var sent = new PacketReader(ApiTranslator.CreateSettingNew(state.SaveSetting()));
        Assert.Equal(1008u, sent.ReadUint16());
        return Enumerable.Range(0, 7).Select(_ => sent.ReadVaryUlong()).ToArray();
    }

    private static float Mixer(string channel)
    {
        // Returns the mixer's decibel value for the named channel.
        SoundController.Mixer.GetFloat(channel, out var value);
        return value;
    }

    [Fact]
    public void SettingsFromServerAreSentBack()
    {
        var game = LobbyNet.StartGame();
        // music_mute, music_volume, sound_mute, sound_volume, vibrate, novel_text_speed, chat_balloon_speed
        LobbyNet.Recv(game.GetReceiver(), 1103, 0UL, 40UL, 1UL, 75UL, 0UL, 2UL, 3UL);

        var state = game.GetGameState();
        // Volume 40 becomes 0.4 linear, which is 20 * log10(0.4) ≈ -7.96 dB, checked to three
        // places.
        Assert.Equal(20 * MathF.Log10(0.4f), Mixer("MusicVolume"), 3);
        // Sound mute 1 puts the channel at -80 dB whatever the stored volume of 75.
        Assert.Equal(-80f, Mixer("SoundVolume"));
        Assert.False(VibrateManager.is_vibrate_on);
        // Speed index 2 gives the fastest novel speed, and index 3 gives a chat balloon speed of
        // 4.
        Assert.Equal((GameType.FASTEST_NOVEL_TEXT_SPEEDS, 4f), (state.GetNovelTextSpeed(), state.GetChatBalloonSpeed()));
        Assert.Equal(new ulong[] { 0, 40, 1, 75, 0, 2, 3 }, SentSetting(state));
    }

    [Fact]
    public void SettingsRules()
    {
        var game = LobbyNet.StartGame();
        // The values are music muted at 60, sound unmuted at 100, vibration on, and both speed
        // indexes out of range at 9.
        LobbyNet.Recv(game.GetReceiver(), 1103, 1UL, 60UL, 0UL, 100UL, 1UL, 9UL, 9UL);
        Assert.True(VibrateManager.is_vibrate_on);
        // Vibration being on shows as no VibrateOff key in PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey("VibrateOff"));
        Assert.Equal(-80f, Mixer("MusicVolume"));
        // Volume 100 is 1.0 linear, which is 0 dB.
        Assert.Equal(0f, Mixer("SoundVolume"), 3);
        // Unknown speed indexes fall back to the defaults: novel 1, chat 0.
        Assert.Equal(new ulong[] { 1, 60, 0, 100, 1, 1, 0 }, SentSetting(game.GetGameState()));

        // Volumes and mutes are kept on the device and applied at the next start.
        var next = new GameState();
        // This GameState reads back the PlayerPrefs file this test owns.
        next.Initialize("", null);
        Assert.Equal((1, 60f, 0, 100f), (next.GetMusicMute(), next.GetMusicVolume(), next.GetSoundMute(), next.GetSoundVolume()));
    }

    [Theory]
    [InlineData("", "enter")]
    [InlineData("abcdefgh", "name abcdefgh")]
    [InlineData("ชื่อ7", "name ชื่อ7")]
    [InlineData("abcdefghi", "limit")]
    [InlineData("ab cd", "special")]
    [InlineData("abcdefghij!", "special")]
    public void CreateNameRule(string input, string expected)
    {
        // Builds the panel with a bare InputField, and the callbacks record which branch
        // DoCreateName takes.
        var ui = new GameObject("CreateName").AddComponent<UICreateNameNew>();
        var field = new GameObject("input").AddComponent<InputField>();
        field.text = input;
        LobbyNet.SetField(ui, "createName", field);
        string got = null;
        ui.Setup(new UICreateNameNew.Param
        {
            OnCreateName = name => got = "name " + name,
            OnWarnEnterName = () => got = "enter",
            OnWarnSpecialChar = () => got = "special",
            OnWarnOverCharCountLimit = () => got = "limit",
        });
        // Empty input asks for a name, and eight characters pass, Thai with a digit included. Nine
        // plain letters hit the limit, and a space counts as special. Eleven characters with a
        // symbol report special rather than limit, so the character check runs before the length
        // check.
        ui.DoCreateName();
        Assert.Equal(expected, got);
    }

    [Fact]
    public void CheckpointPacketFillsProfileSlots()
    {
        var game = LobbyNet.StartGame();
        // Each slot is a story id, a title, a label and an image name.
        object[] Slot(uint story, string label) => new object[] { story, "Title " + label, label, "img" };
        // Sends two slots, then a slot count of 3 and an unlock cost of 120.
        LobbyNet.Recv(game.GetReceiver(), 1028, 2, Slot(7, "ch2"), Slot(9, "ch1"), (byte)3, 120UL);

        var checkpoint = game.GetGameState().GetCheckpoint();
        Assert.Equal((3, 120), (checkpoint.SlotCount, checkpoint.UnlockCost));
        // Keys are storyId_label, in packet order.
        Assert.Equal(new[] { "7_ch2", "9_ch1" }, checkpoint.CheckpointDict.Keys);
        // Data keeps packet order too, so index 1 is the second slot.
        Assert.Equal("Title ch1", checkpoint.Data[1].title);

        LobbyNet.Recv(game.GetReceiver(), 1028, 1, Slot(9, "ch1"), (byte)4, 150UL);
        // A later packet updates the same Checkpoint object instead of replacing it, and its one
        // slot replaces the two earlier ones.
        Assert.Same(checkpoint, game.GetGameState().GetCheckpoint());
        Assert.Equal((4, 150, 1), (checkpoint.SlotCount, checkpoint.UnlockCost, checkpoint.CheckpointDict.Count));
    }

    // S saved, E empty, A add slot, in order under the parent.
    [Theory]
    [InlineData(4, true, true, "SSEEA")]
    [InlineData(4, false, true, "SSA")]
    [InlineData(1, true, false, "S")]
    public void CheckpointCategorySlots(int slotCount, bool showEmpty, bool showAdd, string expected)
    {
        // The children under parent are built from the three template components, each on an
        // otherwise empty object.
        var category = new GameObject("Checkpoints").AddComponent<CheckpointCategory>();
        var parent = new GameObject("Slots").transform;
        LobbyNet.SetField(category, "parent", parent);
        LobbyNet.SetField(category, "savedSlotTemplate", new GameObject("saved").AddComponent<CheckpointSavedSlot>());
        LobbyNet.SetField(category, "emptySlotTemplate", new GameObject("empty").AddComponent<CheckpointSlot>());
        LobbyNet.SetField(category, "addSlotTemplate", new GameObject("add").AddComponent<CheckpointAddSlot>());

        // With two saved slots and slotCount 4, showEmpty adds 4 - 2 = 2 empty slots and showAdd
        // adds one add slot. With slotCount 1, only one of the two saved slots is shown.
        category.Setup(new CheckpointCategory.SetupParam
        {
            checkpointDatas = new[] { new Checkpoint.CheckpointData { storyId = 7, label = "a" }, new Checkpoint.CheckpointData { storyId = 8, label = "b" } },
            slotCount = slotCount,
            addSlotCost = 120,
            showEmptySlot = showEmpty,
            showAddSlot = showAdd,
        });

        // The saved and add slot types are matched first; any other CheckpointSlot counts as
        // empty.
        var slots = string.Concat(Enumerable.Range(0, parent.childCount).Select(i =>
            parent.GetChild(i).GetComponent<CheckpointSlot>() switch { CheckpointSavedSlot => 'S', CheckpointAddSlot => 'A', _ => 'E' }));
        Assert.Equal(expected, slots);
    }
}
