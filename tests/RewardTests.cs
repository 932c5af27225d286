/*
 * Tests for daily login, missions, mail and referral state built from server packets, and for the
 * requests that state sends back. Each Recv callback writes one packet field by field, so each
 * helper mirrors one packet layout. Sent(code) gives the captured requests for a code, and the
 * tests read them back in the order the fields were written. Mail changes are collected and sent
 * together as one 11560 request after a quiet period, which the mail tests drive by stepping
 * engine time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTests : ShopAndRewardsTest
{
    /// <summary>
    /// Layout: three reward slots as name and amount, then the current index, the time left, an
    /// empty string, the checked-in byte and the indexes whose rewards are still available.
    /// </summary>
    private void RecvDailyLogin(ulong index, ulong timeLeft, bool checkedIn, params ulong[] available) => Recv(12200, w =>
    {
        w.WriteLength(3);
        w.WriteString("ticket"); w.WriteVaryUlong(2);
        w.WriteString("diamond"); w.WriteVaryUlong(5);
        w.WriteString("gem"); w.WriteVaryUlong(1);
        w.WriteVaryUlong(index); w.WriteVaryUlong(timeLeft); w.WriteString("");
        w.WriteUint8(checkedIn ? 1u : 0u);
        w.WriteLength(available.Length); foreach (var a in available) w.WriteVaryUlong(a);
    });

    [Fact]
    public void DailyLoginCheckIn()
    {
        AddLoadingOverlay();
        var log = CaptureErrors();
        // Before any daily login data arrives, 12201 is expected to log nothing.
        RecvLogged(12201);
        Assert.Empty(log.ToString());
        RecvDailyLogin(1, 60000, false, 1);
        // open_daily_login_popup asks for the popup; its blocking screen's prefab is not in this build.
        RecvLogged(12201);
        Assert.Contains("at DialogBuilder.NewDailyLogin", log.ToString());
        var daily = State.GetDailyLogin();
        Assert.Equal((1, false), (daily._currentIndex, daily._isCheckedIn));

        // The check-in of slot 1 sends 11402 with the slot index as a Uint32.
        daily.GetUIParam().slotParams[1].onCheckIn();
        Assert.Equal(1u, Assert.Single(Sent(11402)).ReadUint32());

        // A success byte of 1 for index 1 marks the day checked in and removes index 1 from the
        // available rewards.
        RecvLogged(12202, w => { w.WriteUint8(1); w.WriteVaryUlong(1); });
        Assert.True(daily._isCheckedIn);
        Assert.Empty(daily.AvailableRewards);
    }

    [Fact]
    public void DailyLoginIsKeptWhileItsDayRunsAndAFailedCheckInOnlyDropsTheReward()
    {
        AddLoadingOverlay();
        // The first login has zero time left, so the next one replaces it. The second runs for
        // 60000, so the third, a different day, is ignored and index 2 stays unchecked.
        RecvDailyLogin(0, 0, false, 0);
        RecvDailyLogin(2, 60000, false, 2);
        RecvDailyLogin(0, 60000, true, 0);
        var daily = State.GetDailyLogin();
        Assert.Equal((2, false), (daily._currentIndex, daily._isCheckedIn));
        // Slot types follow the reward names in order; the third name, gem, is expected as Ticket.
        Assert.Equal(new[] { UIDailyLogin.SlotRewardType.Ticket, UIDailyLogin.SlotRewardType.Diamond, UIDailyLogin.SlotRewardType.Ticket },
            daily.GetUIParam().slotParams.Select(p => p.rewardType));

        // A failed answer (0) leaves the day unchecked but still drops index 2 from the available
        // rewards.
        Recv(12202, w => { w.WriteUint8(0); w.WriteVaryUlong(2); });
        Assert.False(daily._isCheckedIn);
        Assert.Empty(daily.AvailableRewards);
    }

    /// <summary>
    /// Layout: a category name, two missions, then the category's remaining seconds. Each mission
    /// is id, title, progress, target, a reward list, a byte, an action string and a flag byte;
    /// mission 2 sets that flag to 1.
    /// </summary>
    private void RecvMissions(string category, uint remainSeconds) => Recv(12224, w =>
    {
        w.WriteLength(1); w.WriteString(category);
        w.WriteLength(2);
        w.WriteVaryUlong(1); w.WriteString("read 3 episodes"); w.WriteVaryUlong(1); w.WriteVaryUlong(3);
        w.WriteLength(1); w.WriteVaryUlong(1); w.WriteVaryUlong(5);
        w.WriteUint8(0); w.WriteString("story"); w.WriteUint8(0);
        w.WriteVaryUlong(2); w.WriteString("read for a minute"); w.WriteVaryUlong(15000); w.WriteVaryUlong(60000);
        w.WriteLength(1); w.WriteVaryUlong(0); w.WriteVaryUlong(2);
        w.WriteUint8(0); w.WriteString("none"); w.WriteUint8(1);
        w.WriteUint32(remainSeconds);
    });

    /// <summary>
    /// Layout: one update holding category, mission id, amount, then completed and received as
    /// VaryUlong 0 or 1.
    /// </summary>
    private void RecvProgress(string category, ulong id, ulong amount, bool completed, bool received) => Recv(12221, w =>
    {
        w.WriteLength(1); w.WriteString(category); w.WriteVaryUlong(id); w.WriteVaryUlong(amount);
        w.WriteVaryUlong(completed ? 1u : 0u); w.WriteVaryUlong(received ? 1u : 0u);
    });

    [Fact]
    public void MissionProgressAndClaim()
    {
        RecvMissions("daily", 3600);
        var ready = 0;
        State.SubscribeOnMissionContainerReady(() => ready++);
        var daily = State.GetMissionContainer().GetMissionCategory("daily");
        var mission = daily.Missions[1];
        Assert.Equal((1, false, false), (mission.Progression.Progress, mission.Completed, daily.HaveNotReceiveCompletedMission()));

        // The amount adds to the progress, 1 + 2 = 3. Completing a mission not yet received flags
        // the category and fires the ready subscription once.
        RecvProgress("daily", 1, 2, true, false);
        Assert.Equal((3, true, true, 1), (mission.Progression.Progress, mission.Completed, daily.HaveNotReceiveCompletedMission(), ready));

        // Amount 0 with received set marks the mission received, which clears the category flag.
        RecvProgress("daily", 1, 0, true, true);
        Assert.True(mission.Received);
        Assert.False(daily.HaveNotReceiveCompletedMission());
    }

    [Fact]
    public void MissionRules()
    {
        // A progress update that arrives before any mission list is ignored, and no container is
        // created.
        RecvProgress("daily", 1, 2, true, false);
        Assert.Null(State.GetMissionContainer());

        RecvMissions("daily", 2);
        var daily = State.GetMissionContainer().GetMissionCategory("daily");
        var timed = daily.Missions[2];
        // For the timed mission, Progress is expected to be 60000 − 15000 = 45000, and completion
        // about 45 s ahead.
        Assert.Equal((45000, true, Mission.MissionAction.None), (timed.Progression.Progress, timed.IsTimeProgress, timed.Action));
        Assert.InRange(timed.EstimateCompleteTime.Value, DateTime.Now.AddSeconds(44), DateTime.Now.AddSeconds(45));

        // Weekly and id 9 match nothing. Adding 50 to mission 1 is capped at its target, so
        // progress stays 3.
        RecvProgress("weekly", 1, 2, true, false);
        RecvProgress("daily", 9, 2, true, false);
        RecvProgress("daily", 1, 50, false, false);
        Assert.Equal(3, daily.Missions[1].Progression.Progress);

        // The category was sent 2 s remaining, so the text starts with zero hours and minutes.
        Assert.StartsWith("00:00:0", daily.GetRemainTimeText());
        var row = new GameObject("Category").AddComponent<UIRewardPageMissionCategory>();
        // The row's private timer and text fields are filled by reflection, as a scene would
        // supply them.
        LobbyNet.SetField(row, "timer", row.gameObject.AddComponent<CountdownTimerUI>());
        LobbyNet.SetField(row, "remainTimeText", row.gameObject.AddComponent<UIText>());
        var told = false;
        row.Setup(new UIRewardPageMissionCategory.SetupParam { remainTime = daily.GetRemainTime(), onExpiredTime = () => told = true });
        StepUntil(() => daily.IsExpired && told);
        Assert.Equal("--", daily.GetRemainTimeText());

        // A weekly list replaces the whole container, so daily is gone. 90090 s splits into 86400
        // + 3600 + 60 + 30, so the expected text carries a day, an hour and a minute and leaves
        // out the 30 s.
        RecvMissions("weekly", 90090);
        Assert.Null(State.GetMissionContainer().GetMissionCategory("daily"));
        Assert.Equal("1วัน 1ชั่วโมง 1นาที", State.GetMissionContainer().GetMissionCategory("weekly").GetRemainTimeText());
    }

    /// <summary>
    /// Layout of a mail: id, a byte, three strings, a date string, the limited flag, remaining ms,
    /// rewards, then claimed, favorite and read bytes and a trailing zero byte.
    /// </summary>
    private void RecvMail(uint id, bool limited, ulong remainMs, bool claimed, bool favorite, bool read) => Recv(12400, w =>
    {
        w.WriteLength(1);
        w.WriteUint32(id); w.WriteUint8(1); w.WriteString("title " + id); w.WriteString("content"); w.WriteString("team");
        w.WriteString("2024-01-01"); w.WriteUint8(limited ? 1u : 0u); w.WriteVaryUlong(remainMs);
        w.WriteLength(1); w.WriteString("diamond"); w.WriteVaryUlong(10);
        w.WriteUint8(claimed ? 1u : 0u); w.WriteUint8(favorite ? 1u : 0u); w.WriteUint8(read ? 1u : 0u); w.WriteUint8(0);
    });

    /// <summary>
    /// Single throws unless exactly one param has that id.
    /// </summary>
    private UIMailContent.Param Mail(uint id) => State.GetMailContentParam(State, Game.GetResourceLoader()).Single(p => p.id == id);

    /// <summary>
    /// Reads the request at the given index: a count, then for each mail its id, claimed, favorite
    /// and read bytes, plus one more byte that is skipped.
    /// </summary>
    private (uint id, uint claimed, uint favorite, uint read)[] SentMailStates(int packet)
    {
        var reader = Sent(11560)[packet];
        return Enumerable.Range(0, reader.ReadLength()).Select(_ =>
        {
            var id = reader.ReadUint32();
            var state = (id, reader.ReadUint8(), reader.ReadUint8(), reader.ReadUint8());
            reader.ReadUint8();
            return state;
        }).ToArray();
    }

    [Fact]
    public void MailStatesAreSentTogetherAndClaimAllDeleteAllAnswersApply()
    {
        RecvMail(1, false, 0, false, false, false);
        RecvMail(2, true, 600000, false, false, false);
        Mail(1).onRead(1);
        Mail(2).onFavorite(2, true);
        Mail(1).claimReward(1);
        // Nothing goes out within 1.5 s of the last change; after that the changes of both mails
        // leave in a single request.
        StepUntil(() => Time.time > 1.5f);
        Assert.Empty(Sent(11560));
        StepUntil(() => Sent(11560).Count == 1);
        // Mail 1 was read and claimed and mail 2 was favorited, which gives (1,1,0,1) and
        // (2,0,1,0).
        Assert.Equal(new[] { (1u, 1u, 0u, 1u), (2u, 0u, 1u, 0u) }, SentMailStates(0).OrderBy(s => s.id));

        RecvMail(2, true, 600000, true, true, true);
        Assert.True(Mail(2).isClaim);
        // 12401 lists ids to delete, and both mails go.
        Recv(12401, w => { w.WriteLength(2); w.WriteUint32(1); w.WriteUint32(2); });
        Assert.Empty(State.GetMailContentParam(State, Game.GetResourceLoader()));
    }

    [Fact]
    public void MailRules()
    {
        // The delete arrives before any mail and has no effect. A limited mail with 0 remaining is
        // then dropped unless it is a favorite, while an unlimited mail stays.
        Recv(12401, w => { w.WriteLength(1); w.WriteUint32(1); });
        RecvMail(1, true, 0, false, false, false);
        RecvMail(2, true, 0, false, true, false);
        RecvMail(3, false, 0, false, false, false);
        Assert.Equal(new uint[] { 2, 3 }, State.GetMailContentParam(State, Game.GetResourceLoader()).Select(p => p.id).OrderBy(id => id));

        // Steady changes keep restarting the 2 s wait; the 15 s flush sends them anyway.
        for (var second = 0; Sent(11560).Count == 0; second++)
        {
            // The assertion stops the loop with a failure if the flush never comes.
            Assert.True(second < 16, "no flush");
            Mail(3).onFavorite(3, second % 2 == 0);
            StepUntil(() => Time.time > second + 1);
        }
        Assert.InRange(Time.time, 15f, 16.5f);
    }

    [Fact]
    public void ReferralCodeFollowsTheUserAndInvitesCount()
    {
        // Layout of 1000: user id, three zero Uint32 and a zero byte.
        void RecvUserData(uint userId) => Recv(1000, w => { w.WriteUint32(userId); w.WriteUint32(0); w.WriteUint32(0); w.WriteUint32(0); w.WriteUint8(0); });
        RecvUserData(42);
        var first = ReferralCodeHelper.GetReferralCode();
        RecvUserData(43);
        // The referral code changes with the user id, and each new code is sent as 1009 in order.
        Assert.NotEqual(first, ReferralCodeHelper.GetReferralCode());
        Assert.Equal(new[] { first, ReferralCodeHelper.GetReferralCode() }, Sent(1009).Select(r => r.ReadString()));

        uint invited = 0;
        State.SubscribeInvitedPerson(v => invited = v);
        // 11000 carries the invited count; the subscriber and the getter both see 3.
        Recv(11000, w => w.WriteUint32(3));
        Assert.Equal((3u, 3u), (invited, State.GetInvitedPerson()));
    }
}
