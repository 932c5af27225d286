/*
 * Drives a real Game through incoming server packets and checks its wallet, timers, promotions and
 * shop state, plus the request packets the client sends back. ShopAndRewardsTest builds the game
 * and a GameConnector over a Recorder client. Recv hands a packet straight to ApiTranslator,
 * RecvLogged routes it through the connector, and Sent filters the recorded outgoing bytes by
 * code. Every packet starts with a 16-bit code, and each test writes the body fields in the order
 * the handler reads them. If a handler adds or reorders a field, the matching writer lambda here
 * has to change too. Tests that need table data call LoadDatabase first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritaza;
using UnityEngine;
using Xunit;

// A Game built as GameInitialize builds it; packets go in through ApiTranslator and out through a recording connector.
public abstract class ShopAndRewardsTest : EngineTest
{
    /// <summary>
    /// Each test gets its own Game, because EngineTest resets the engine in its constructor and
    /// again in Dispose.
    /// </summary>
    protected readonly Game Game;
    protected readonly GameState State;
    /// <summary>
    /// This list is shared with the Recorder, and every packet passed to Send is appended here in
    /// send order. Nothing clears it, so Sent sees every packet sent since construction.
    /// </summary>
    private readonly List<byte[]> sent = new List<byte[]>();
    private readonly Recorder client;

    /// <summary>
    /// The order of the steps matters. Initialize must come before GetGameState and GetReceiver.
    /// The connector wraps the recorder and the game's receiver. Connect must run before any test
    /// sends, and NetworkHelper gets the connector last.
    /// </summary>
    protected ShopAndRewardsTest()
    {
        Game = new GameObject("Game").AddComponent<Game>();
        Game.Initialize();
        Game.SetupSoundSystem(new UnityEngine.Audio.AudioMixer());
        State = Game.GetGameState();
        State.Initialize("", () => { });
        client = new Recorder(sent);
        // The three trailing callbacks are no-ops; the tests observe outgoing traffic only through
        // the recorder.
        var connector = new GameConnector(client, Game.GetReceiver(), _ => { }, (_, _) => { }, _ => { });
        // Recorder.Connect calls the listener's OnConnectionEstablished on the spot, so the
        // connector is connected when the constructor returns.
        connector.Connect();
        // This is a global registration, and Dispose sets it back to null so a later test cannot
        // send through this test's connector.
        NetworkHelper.Setup(connector);
    }

    /// <summary>
    /// Starts the database load and runs frames until its completion callback fires; StepUntil
    /// fails the test after its default ten seconds.
    /// </summary>
    protected void LoadDatabase()
    {
        var loaded = false;
        Game.GetDatabase().LoadData(() => loaded = true);
        StepUntil(() => loaded);
    }

    public override void Dispose()
    {
        NetworkHelper.Setup(null);
        base.Dispose();
    }

    /// <summary>
    /// Calls the handler on the game's receiver directly, without the connector in between, so none
    /// of the connector's logging applies.
    /// </summary>
    protected void Recv(uint code, Action<PacketWriter> body = null) => ApiTranslator.DispatchPacket(Game.GetReceiver(), Packet(code, body));

    // Through the connector, which logs a handler's failure (here: a popup whose prefab is not in this build).
    protected void RecvLogged(uint code, Action<PacketWriter> body = null) => client.Deliver(Packet(code, body));

    /// <summary>
    /// Builds an in-memory packet with the 16-bit code first, then whatever the body lambda writes.
    /// A null body yields a packet that holds only the code.
    /// </summary>
    private static PacketReader Packet(uint code, Action<PacketWriter> body)
    {
        var writer = new PacketWriter(64);
        writer.WriteUint16(code);
        body?.Invoke(writer);
        return new PacketReader(writer);
    }

    // The packets sent with this code, each read past its code.
    protected List<PacketReader> Sent(uint code) => sent
        .Select(body => new PacketReader(body)).Where(reader => reader.ReadUint16() == code).ToList();

    /// <summary>
    /// This is a fake transport: nothing leaves the process. Send records the packet, Connect
    /// reports success at once, and Deliver feeds a packet to the listener as if it had arrived
    /// from the network.
    /// </summary>
    private class Recorder : PacketClient
    {
        private readonly List<byte[]> sent;
        public Recorder(List<byte[]> sent) { this.sent = sent; }
        public override void Connect() => Listener.OnConnectionEstablished();
        public override void Send(PacketWriter packet) => sent.Add(packet);
        public override void Close() { }
        public void Deliver(PacketReader packet) => Listener.OnPacketReceived(packet);
    }
}

public class CurrencyTests : ShopAndRewardsTest
{
    /// <summary>
    /// Packet 1000 carries user id, ticket, diamond and ads token as 32-bit values, then a one-byte
    /// lock flag.
    /// </summary>
    private void RecvUserData(uint userId, uint ticket, uint diamond, uint adsToken, byte lockWallet = 0) => Recv(1000, w =>
    {
        w.WriteUint32(userId); w.WriteUint32(ticket); w.WriteUint32(diamond); w.WriteUint32(adsToken); w.WriteUint8(lockWallet);
    });

    [Fact]
    public void CurrencyPacketsFillTheWallet()
    {
        // Sends user 42 with 5 tickets, 7 diamonds, 2 ads tokens and the wallet unlocked.
        RecvUserData(42, 5, 7, 2);
        var wallet = State.GetWallet();
        Assert.Equal((5, 7, 2u), (wallet.GetTicket(), wallet.GetDiamond(), State.GetCurrency(GameType.CurrencyType.AdsToken)));

        var (shown, once) = (-1, 0);
        // The test expects the subscriber registered with false to see both diamond updates below.
        // The one using the default argument has counted exactly one call by the end.
        wallet.SubscribeOnDiamondUpdate(v => shown = v, false);
        wallet.SubscribeOnDiamondUpdate(_ => once++);
        // Packet 1031 carries free, ads and non-free diamonds, and the total is 3 + 4 + 10 = 17.
        Recv(1031, w => { w.WriteUint32(3); w.WriteUint32(4); w.WriteUint32(10); });
        Assert.Equal((3, 4, 10, 17, 17), (wallet.GetFreeDiamond(), wallet.GetAdsDiamond(), wallet.GetNonFreeDiamond(), wallet.GetDiamond(), shown));
        // Only the non-free part changes, from 10 to 11, so the shown total becomes 18.
        Recv(1031, w => { w.WriteUint32(3); w.WriteUint32(4); w.WriteUint32(11); });
        Assert.Equal((18, 1), (shown, once));

        // Packet 1013 sets the tickets to 9, 1014 the ticket limit to 20, and 1017 the ads tokens
        // to 6. The assert checks that the wallet and GameState report the same token count.
        Recv(1013, w => w.WriteUint32(9));
        Recv(1014, w => w.WriteUint32(20));
        Recv(1017, w => w.WriteUint32(6));
        Assert.Equal((9, 20u, 6, 6u), (wallet.GetTicket(), State.GetCurrencyLimit(GameType.CurrencyType.Ticket), wallet.GetAdsToken(), State.GetCurrency(GameType.CurrencyType.AdsToken)));
    }

    [Fact]
    public void LockedWalletHidesDiamondsAndStoryCurrencyStaysApart()
    {
        // Sends the same user data as the first test, but with lock flag 1.
        RecvUserData(42, 5, 7, 2, lockWallet: 1);
        // Ads diamonds are 0 here, so the unlocked diamond count below is free 3 plus non-free 10,
        // which is 13.
        Recv(1031, w => { w.WriteUint32(3); w.WriteUint32(0); w.WriteUint32(10); });
        // Of these three values, the later asserts show 4 added to the diamond totals (17 = 13 + 4
        // and 14 = 10 + 4) and 2 added to the ticket total (7 = 5 + 2).
        Recv(1020, w => { w.WriteVaryUlong(8); w.WriteVaryUlong(4); w.WriteVaryUlong(2); });
        var wallet = State.GetWallet();
        // While the wallet is locked, diamonds, total diamonds and ads tokens all read 0, but
        // tickets still read 5.
        Assert.Equal((0, 0, 0, 5), (wallet.GetDiamond(), wallet.GetTotalDiamond(), wallet.GetAdsToken(), wallet.GetTicket()));

        // Packet 1021 with 0 unlocks the wallet. GetDiamond leaves the story currency out, while
        // GetTotalDiamond and GetNonFreeDiamondIncludesStoryCurr add it in.
        Recv(1021, w => w.WriteVaryUlong(0));
        Assert.Equal((13, 17, 10, 14), (wallet.GetDiamond(), wallet.GetTotalDiamond(), wallet.GetNonFreeDiamond(), wallet.GetNonFreeDiamondIncludesStoryCurr()));
        Assert.Equal((5, 7), (wallet.GetTicket(), wallet.GetTotalTicket()));
        // Sending 1 locks the wallet again, and diamonds read 0.
        Recv(1021, w => w.WriteVaryUlong(1));
        Assert.Equal(0, wallet.GetDiamond());
    }

    // Each server timer runs out on the client, which then asks the server for the fresh state.
    [Theory]
    [InlineData(3000, 1400)]  // update_ticket_regen_time -> update_regen_ticket
    [InlineData(1022, 1401)]  // update_ads_read_token -> update_regen_ads_read_token
    [InlineData(1108, 11105)] // user_no_ads_timer -> update_no_ads_timer
    [InlineData(10001, 10002)] // update_video_ads_cooldown_time -> update_video_ads_cooldown
    [InlineData(11003, 11003)] // update_referral_gift_time -> update_referral_gift_timer
    public void TimersAskTheServerWhenTheyRunOut(uint timerCode, uint requestCode)
    {
        // Only 1022 has a 32-bit token count before its time. Every timer gets one second, so the
        // countdown runs out well inside StepUntil's five-second limit.
        Recv(timerCode, w => { if (timerCode == 1022) w.WriteUint32(3); w.WriteVaryUlong(1); });
        // Nothing is requested when the timer is set. For 11003 the timer and request codes are
        // the same, but Recv does not pass through the recorder, so only the client's own request
        // is counted.
        Assert.Empty(Sent(requestCode));
        StepUntil(() => Sent(requestCode).Count == 1, 5);
    }

    [Fact]
    public void NewRegenTimeReplacesTheCountdownAndZeroStopsIt()
    {
        // A one-second countdown is replaced by a sixty-second one. If the first were kept, a 1400
        // request would go out during the 1.5-second wait at the end.
        Recv(3000, w => w.WriteVaryUlong(1));
        Recv(3000, w => w.WriteVaryUlong(60));
        // The two-second lower margin allows for time passing between receiving the packet and
        // checking it.
        Assert.InRange(State.GetTicketRegenTimer().Value, DateTime.Now.AddSeconds(58), DateTime.Now.AddSeconds(60));
        Recv(1022, w => { w.WriteUint32(3); w.WriteVaryUlong(1); });
        Assert.Equal(3, State.GetWallet().GetAdsReadStoryToken());
        // Zero seconds clears the ads token timer entirely, so no 1401 request follows later.
        Recv(1022, w => { w.WriteUint32(4); w.WriteVaryUlong(0); });
        Assert.Null(State.GetAdsReadTokenRegenTimer());
        // The no-ads timer stays null until packet 1108 arrives.
        Assert.Null(State.GetNoAdsTimer());
        Recv(1108, w => w.WriteVaryUlong(60));
        Assert.InRange(State.GetNoAdsTimer().Value, DateTime.Now.AddSeconds(58), DateTime.Now.AddSeconds(60));

        // Waits 1.5 seconds of engine real time, which is longer than the one-second timers that
        // were replaced or stopped.
        var end = Time.realtimeSinceStartup + 1.5f;
        StepUntil(() => Time.realtimeSinceStartup > end);
        Assert.Empty(Sent(1400));
        Assert.Empty(Sent(1401));
    }

    [Fact]
    public void NewbiePromotionStatusFollowsTheShopTable()
    {
        // Promotion data is checked against the loaded shop table, so the database is loaded
        // first.
        LoadDatabase();
        // Packet 11104 holds a count of 1, the promotion name and a list of status strings, then
        // four variable-length values. The second value, 2, shows up as a reset at 02:00 today.
        void RecvStatus(string name, params string[] statuses) => Recv(11104, w =>
        {
            w.WriteLength(1); w.WriteString(name);
            w.WriteLength(statuses.Length); foreach (var s in statuses) w.WriteString(s);
            w.WriteVaryUlong(0); w.WriteVaryUlong(2); w.WriteVaryUlong(0); w.WriteVaryUlong(0);
        });
        // The packets carry two statuses for newbie and none for newbie_ticket, yet each result
        // has exactly one entry: true for newbie and false for newbie_ticket.
        RecvStatus("newbie", "Y", "Y");
        RecvStatus("newbie_ticket");
        var newbie = State.GetPromotionPurchaseData("newbie");
        var ticket = State.GetPromotionPurchaseData("newbie_ticket");
        Assert.Equal(new[] { true }, newbie.PurchaseStatuses);
        Assert.Equal(new[] { false }, ticket.PurchaseStatuses);
        Assert.False(ticket.IsPurchaseOnce());
        Assert.Equal(DateTime.Today.AddHours(2), ticket.ResetTime);

        // A single Y now marks every purchase as made.
        RecvStatus("newbie_ticket", "Y");
        Assert.True(ticket.IsPurchaseAll());

        // Packet 11102 holds a count, a name, and an end time as yyyy-MM-dd HH:mm:ss text, which
        // is read as local time.
        Recv(11102, w => { w.WriteLength(1); w.WriteString("newbie"); w.WriteString("2030-01-02 03:04:05"); });
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), State.GetPromotionEndTime("newbie"));
        // A promotion with no end time throws instead of returning a default.
        Assert.Throws<Exception>(() => State.GetPromotionEndTime("newbie_ticket"));
    }

    // As SceneHome reads them to open the shop: no close date until 1027 arrives, and prices refresh once the store is ready.
    [Fact]
    public void ShopCloseDatesAndStoreReady()
    {
        int ready = 0;
        State.SubscribeOnIAPReady(() => ready++);
        Assert.Equal((null, null, null), (State.ShopWatchAdsDeactiveDate, State.ShopDiamondExchangeDeactiveDate, State.ShopTicketExchangeDeactiveDate));
        // Packet 1027 holds four variable-length values per shop section, and only the first is
        // varied: 1, 2 and 3 days until watch-ads, diamond exchange and ticket exchange close.
        Recv(1027, w => { foreach (ulong day in new[] { 1, 2, 3 }) { w.WriteVaryUlong(day); w.WriteVaryUlong(0); w.WriteVaryUlong(0); w.WriteVaryUlong(0); } });
        // Rounds to whole days, so the seconds between receiving the packet and checking it do not
        // matter.
        double DaysLeft(DateTime? date) => Math.Round((date.Value - DateTime.Now).TotalDays);
        Assert.Equal((1d, 2d, 3d), (DaysLeft(State.ShopWatchAdsDeactiveDate), DaysLeft(State.ShopDiamondExchangeDeactiveDate), DaysLeft(State.ShopTicketExchangeDeactiveDate)));
        // The ready callback has to fire exactly once while frames run.
        StepUntil(() => ready == 1);
    }

    [Fact]
    public void VideoAdsShopDataReachesTheShop()
    {
        LoadDatabase();
        List<VideoAdsShopDataView.VideoAdsShopData> shown = null;
        State.SubscribeOnVideoAdsShopUpdate(list => shown = list);
        // Packet 10000 holds a single item with id 4, a name, a signed limit of 12 and a price of
        // 3. It then holds a one-entry list with type byte 0, the name ticket and 2. Last comes 60
        // seconds for the shop timer.
        Recv(10000, w =>
        {
            w.WriteLength(1); w.WriteUint8(4); w.WriteString("ticket_pack"); w.WriteInt8(12); w.WriteUint32(3);
            w.WriteLength(1); w.WriteUint8(0); w.WriteString("ticket"); w.WriteUint32(2);
            w.WriteVaryUlong(60);
        });
        var item = Assert.Single(shown);
        // Currency comes out as display text rather than the raw name ticket from the packet.
        Assert.Equal((4, 12, 3, "ตั๋ว"), (item.Id, item.Limit, item.Price, item.Currency));
        // LimitText returns empty when given the full limit of 12, and a remaining-count text
        // containing 3 when given 3.
        Assert.Equal(("", "แลกได้อีก 3 ครั้ง"), (item.LimitText(12), item.LimitText(3)));
        Assert.NotNull(State.GetVideoAdsShopTimer());
    }
}
