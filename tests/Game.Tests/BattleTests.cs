/*
 * Drives the game's battle replay, arena, ladder, leaderboard and fight-word screens through
 * clicks, and checks both what they show and which requests they post. Server answers come from
 * the reply files or are pushed ahead of a click with server.Push, and sent requests are counted
 * from the shared requests list. The battle array that each fight's reply carries is cut out of
 * the StartRatedBattle reply file and broadcast to open the replay window directly. Waits poll for
 * text, windows or request counts instead of sleeping, because the replies arrive over HTTP.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The battle replay, the arena (rated battle, TianTi and its store), leaderboards and fight words; the PK winner
    // after a friend fight is FriendsTests.PKButtonFightsTheFriendAndTheWinnerLeavesWords.
    public class BattleTests : GameRun
    {
        // A reply file's answer without its comment lines.
        static string Reply(int module)
        {
            // Reply files can hold // comment lines, which JSON parsing would reject, so any line
            // whose trimmed start is "//" is dropped and the rest are rejoined with newlines.
            var lines = File.ReadAllLines(Path.Combine(GameServer.Server.FindReplies(), module + ".json"));
            return string.Join("\n", lines.Where(l => !l.TrimStart().StartsWith("//")));
        }

        // The battle of the StartRatedBattle reply, as every fight's reply carries it.
        static JArray Battle(bool attackerWins)
        {
            // Element 1 of the parsed reply is the battle itself, after the quoted $name token has
            // been swapped for a fixed player name.
            var battle = (JArray)JArray.Parse(Reply(7602).Replace("\"$name\"", "\"勇者\""))[1];
            // Slot 3 of the battle array is overwritten here, so one reply file serves both a won
            // and a lost battle.
            battle[3] = attackerWins;
            return battle;
        }

        int Sent(string request)
        {
            // Matching is by prefix, so a request with arguments such as "8201 \"4001\"" counts
            // whichever way its remaining arguments run, and a bare code counts every request that
            // starts with it. The lock guards the list while replies are still being recorded.
            lock (requests) return requests.Count(r => r.StartsWith("/new " + request));
        }

        // Replies come over real HTTP: wait for them rather than for a fixed time.
        void Posted(string request, int times = 1)
        {
            // The count must equal times exactly, so if more requests than expected have already
            // been sent, the wait cannot succeed and the test fails.
            Assert.True(WaitFor(() => Sent(request) == times), request + " x" + times);
        }

        static void See(params string[] texts)
        {
            // Waits until every text is shown at once, and the failure message carries the whole
            // screen text for diagnosis.
            Assert.True(WaitFor(() => texts.All(Shows)), string.Join(", ", texts) + "\n" + ScreenText());
        }

        static bool Opened(string name, float seconds = 5)
        {
            // Five seconds suits a window opening, but callers waiting for a replay's exit button
            // pass 60, because the whole replay has to play out first.
            return WaitFor(() => Player.Program.FindActive(name) != null, seconds);
        }

        static bool? Fight(bool attackerWins)
        {
            // Stays null unless the window calls back, so the caller can tell a missing callback
            // apart from a loss.
            bool? won = null;
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, Battle(attackerWins), w => won = w);
            // The exit button named "Button" only appears once the replay has ended.
            Assert.True(Opened("Button", 60), "the replay reaches its exit");
            Click("Button");
            Assert.False(Shows("BattleCtrl"));
            return won;
        }

        void OpenArena()
        {
            LogIn();
            Click("jingjiBtn");
            Assert.True(Opened("MatchMenuView(Clone)"));
        }

        [Fact]
        public void ReplayPlaysTheServersRoundsAndExitHandsTheWinnerBack()
        {
            // Captured by the callback that runs when the replay's exit is clicked.
            bool? won = null;
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, Battle(true), w => won = w);
            Assert.True(Opened("Button", 60));
            // Gathers the text of every floating number from every HUDText in the scene.
            var numbers = UnityEngine.Object.FindObjectsOfType<HUDText>().SelectMany(h => h.entries).Select(e => e.text);
            // The numbers are sorted ordinally before comparing, so the test fixes which numbers
            // appeared but not the frame order in which they were spawned.
            Assert.Equal(new[] { "g+g2g0g0", "miss", "r-r1r5r0r0", "r-r5r0r0", "r-r6r0r0", "r-r9r0r0" }, numbers.OrderBy(t => t, StringComparer.Ordinal));
            See("ZhanLiLabel: 2700", "ZhanLiLabel: 0", "FirstAttackContainer: 125");
            Click("Button");
            Assert.True(won);
            Assert.False(Shows("BattleCtrl"));
        }

        [Fact]
        public void LostBattleHandsFalseBack()
        {
            Assert.False(Fight(false));
        }

        [Fact]
        public void PauseHoldsTheReplayUntilPressedAgain()
        {
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, Battle(true), w => { });
            Wait(1);
            Click("Pause");
            // A pause stops the replay by setting Unity's time scale to zero.
            Assert.Equal(0f, Time.timeScale);
            See("Label: 开始");
            // Three seconds of wall time must pass without the exit button appearing, which proves
            // the replay is held rather than slowed.
            Wait(3);
            Assert.Null(Player.Program.FindActive("Button"));
            Click("Pause");
            See("Label: 暂停");
            Assert.True(Opened("Button", 60));
        }

        [Fact]
        public void ArenaButtonOpensTheMenuWithItsTwoEntries()
        {
            OpenArena();
            // The key and challenge counts come from the arena menu's reply file.
            See("KeyLabel: 征服钥匙：3", "ChallengeLabel: 剩余挑战次数：5");
            Assert.NotNull(Player.Program.FindActive("JingJiButton"));
            Assert.NotNull(Player.Program.FindActive("TianTiButton"));
        }

        [Fact]
        public void RatedBattleRegisterShowsTheRecordRewardsAndFightsBack()
        {
            OpenArena();
            Click("JingJiButton");
            See("result1Label: 3/10次", "result2Label: 胜2场 负1场");
            // The label text fixes only the tens of seconds, so any reading from 00:59:50 to
            // 00:59:59 passes, which shows the countdown has started.
            Assert.True(WaitFor(() => Shows("timeLabel: 00:59:5"), 3), "the countdown runs");
            Click("rewardBtn");
            See("RatedBattleHelpPanelCtrl", "nameLabel: 大师联赛", "descLabel: 钻石×200");
            Click("backBtn");
            Click("fightBtn");
            Assert.True(Opened("Button", 60));
            Click("Button");
            // One 7600 request is sent when the register panel opens and a second when the fight's
            // exit returns to it.
            Posted("7600", 2);
            See("RatedBattleRegisterPanelCtrl");
        }

        [Fact]
        public void RegisterTimerEndAsksForTheEntranceDataAgain()
        {
            OpenArena();
            // The pushed answer's 2000 lets the register timer run out within the two-second wait
            // below, and the timer's end must post a second 7600.
            server.Push(7600, "[7600, 10, 3, 2, 1, 2000, \"\"]");
            Click("JingJiButton");
            Wait(2);
            Posted("7600", 2);
            Assert.True(WaitFor(() => Shows("timeLabel: 00:59:5"), 3));
        }

        void OpenRankMain(string reply = null)
        {
            OpenArena();
            // Answering the entrance request with the 7601 reply makes the arena open the rank
            // main panel instead of the register panel.
            server.Push(7600, reply ?? Reply(7601));
            Click("JingJiButton");
            Assert.True(Opened("RatedBattleRankMainPanelView(Clone)"));
        }

        [Fact]
        public void RankMainPanelRegeneratesKeysFightsAndBuys()
        {
            OpenRankMain();
            // One key out of five is shown at the start.
            See("leagueNameLabel: 黄金联赛", "NoLabel: No.11", "nameLabel: 北风", "keyNumLabel: 1/5");
            Wait(4.5f);
            // After 4.5 seconds the count has risen by one and the key bar has restarted its
            // countdown.
            See("keyNumLabel: 2/5", "keyProBarValue: 09:5");
            Click("buyBtn");
            Click("RightButton");
            Click("OKButton");
            // Buying from the buy button posts 7606 with 2, while the no-key prompt in the next
            // test posts 7606 with 1.
            Posted("7606 2");
            Click("fightBtn");
            Assert.True(Opened("Button", 60));
        }

        [Fact]
        public void RankMainFightWithoutKeysOffersToBuyOne()
        {
            // Changing the reply's key field from 1 to 0 leaves the player without keys, so the
            // fight button prompts for a purchase instead of fighting.
            OpenRankMain(Reply(7601).Replace("[7601, 1, 5,", "[7601, 0, 5,"));
            Click("fightBtn");
            See("征服钥匙不足，是否花费20钻石购买1把？");
            Click("OKButton");
            Posted("7606 1");
            // No 7602 fight request may go out while the player has no key.
            Assert.Equal(0, Sent("7602"));
        }

        [Fact]
        public void RankMainOpensTheMasterLeagueAndPlayerInfo()
        {
            OpenRankMain();
            Click("masterLeagueBtn");
            See("leagueNameLabel: 大师联赛", "nameLabel: 龙骑");
            Click("backBtn");
            Click("block");
            Assert.True(Opened("OtherFriendView(Clone)"));
        }

        [Fact]
        public void ResetRateBattleHidesThePanelsAndAsksAgain()
        {
            OpenRankMain();
            // This pushed 7605 answer is what the reward button receives. The panels must close
            // and the entrance data must be requested again.
            server.Push(7605, "[7605, [], \"\", 1000]");
            Click("rewardBtn");
            Wait(2);
            Assert.True(WaitFor(() => !Shows("RatedBattleHelpPanelCtrl") && !Shows("RatedBattleRankMainPanelCtrl")));
            Posted("7600", 2);
            See("RatedBattleRegisterPanelCtrl");
        }

        void OpenTianTi(string reply = null)
        {
            OpenArena();
            // With no reply given, the ladder uses its reply file.
            if (reply != null) server.Push(8200, reply);
            Click("TianTiButton");
            Assert.True(Opened("TianTiView(Clone)"));
        }

        [Fact]
        public void TianTiShowsTheLadderAndOpensItsWindows()
        {
            OpenTianTi();
            See("RankLabel: 120", "NameLabel: 影刃", "RankLabel: 排名：110", "FightLabel: 今日挑战次数：2/5");
            Click("ChangeButton");
            Posted("8208");
            Posted("8200", 2);
            // Each entry pairs a button with the window it opens, split on the colon. The window
            // is closed again before the next button is tried.
            foreach (var window in new[] { "RuleButton:TianTiRuleCtrl", "RankButton:TianTiRankCtrl", "HistoryButton:TianTiReportCtrl" })
            {
                var parts = window.Split(':');
                Click(parts[0]);
                See(parts[1]);
                Click("BackButton");
            }
            Click("RoleBG");
            // Clicking an opponent's portrait asks for that player's info by id.
            Posted("8205 \"4001\"");
            Assert.True(Opened("OtherFriendView(Clone)"));
            Click("BackButton");
            Click("AdjustButton");
            Assert.True(Opened("DuiWuEditView(Clone)"));
        }

        [Fact]
        public void TianTiCooldownAndSpentTriesAskBeforePaying()
        {
            // This ladder answer puts the player under a cooldown and has one opponent. The fight
            // button then asks to pay for clearing the cooldown.
            OpenTianTi("[8200, 120, 0, 2, 5, 3000, 10, 50, [[\"4001\", \"铁拳\", \"10001\", 3200, 118]]]");
            See("Label: 立即冷却", "CDLabel: 冷却时间：00:0");
            Click("FightButton");
            See("是否花费10钻石立即冷却？");
            Click("CancelButton");
            // Cancelling the prompt must not send the 8201 fight request.
            Assert.Equal(0, Sent("8201"));
            Wait(2);
            Posted("8200", 2);
            // Tries now stand at 5 of 5, so the change button offers a paid reset of the tries
            // instead of changing opponents.
            server.Push(8200, "[8200, 120, 0, 5, 5, 0, 10, 50, []]");
            Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
            Wait(1);
            Click("ChangeButton");
            See("是否花费50钻石重置挑战次数？");
            Click("OKButton");
            Posted("8203");
            See("NameLabel: 影刃");
        }

        [Fact]
        public void TianTiFightReplaysAndReopensTheLadder()
        {
            OpenTianTi();
            Click("FightButton");
            // The fight request carries the opponent id from the ladder reply.
            Posted("8201 \"4001\"");
            Assert.True(Opened("Button", 60));
            Click("Button");
            // The fight's exit asks for the ladder again and reopens it.
            Posted("8200", 2);
            Assert.True(Opened("TianTiView(Clone)"));
        }

        [Fact]
        public void TianTiStoreBuysRefreshesAndReopensOnItsTimer()
        {
            OpenTianTi();
            // The store's refresh timer is shortened to 2000, so a second 810421 goes out during
            // the two-second wait.
            server.Push(810421, Reply(810421).Replace("21, 3600000]", "21, 2000]"));
            Click("PrizeButton");
            See("SilverLabel: 860", "NameLabel: 宝箱", "TimeLabel: 每天21点自动刷新");
            Wait(2);
            Posted("810421", 2);
            Click("Button");
            Posted("810422 M(8032) [1]");
            Click("RefreshButton");
            Click("OKButton");
            Posted("810423");
            // The refresh confirmation posts 810423. The fourth 810421 shows that the list is
            // fetched again after the buy and after the refresh.
            Posted("810421", 4);
        }

        [Fact]
        public void LeaderboardsFillEachTabOnceAndOpenInfo()
        {
            LogIn();
            Click("caidanBtn");
            Click("ChengZhenButton");
            Click("PaiHangBangButton");
            See("NameLabel: 天下第一", "RankLabel: No.[FFFFFF]35[-]");
            Click("Tab1");
            See("Label: No.58 雪山之巅");
            Click("Tab2");
            See("ActivityLabel: 近三天活跃度：9800");
            Click("Tab0");
            Click("Tab2");
            // Going back to tabs already shown must not fetch them again, so each list request is
            // counted exactly once.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Sent("7607"), Sent("7608"), Sent("7609") });
            Click("ActivityLabel");
            See("FamilyBriefCtrl");
            Click("Mask");
            Click("Tab0");
            Click("Role");
            Assert.True(Opened("OtherFriendView(Clone)"));
        }

        [Fact]
        public void FightWordsAreEditedAndSent()
        {
            LogIn();
            Click("caidanBtn");
            Click("FightWordsButton");
            See("CurrentLabel: 空", "CostLabel: 修改费用：首次免费");
            Click("Button");
            See("Label: 确定");
            TypeInto("Input Field", "放马过来");
            // Pushed ahead of the send, so the 7900 answer that follows it already holds the new
            // words and the current label can change.
            server.Push(7900, "[7900, [\"放马过来\", 10]]");
            Click("Button");
            Posted("7901 \"放马过来\"");
            See("CurrentLabel: 放马过来", "Label: 编辑");
        }
    }
}
