/*
 * Tests the world map, the tutorial guide, the milestone rewards, the battle background and the
 * scrolling clouds of the login scenery. Most tests log in and then reach a screen either by
 * clicking or by broadcasting the game's own Messenger notifications. They check the scene objects
 * that are active and count the requests sent. The map tests rely on OpenMap clearing AreaModel's
 * statics first. The guide tests queue a 1010 reply before logging in, so the guide step is ready
 * when asked for.
 */
using System;
using System.Linq;
using Game;
using Game.Battle;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The world map scene, the tutorial guide, the adventure milestones, the battle background and the login strip.
    public class MapTests : GameRun
    {
        /// <summary>
        /// Hides the base Count. It counts logged requests that start with the given prefix while
        /// holding the lock on requests, so the list is not read while other code holding that lock
        /// changes it. The match is a prefix match: "/new 3000" also matches any longer id that
        /// begins with 3000.
        /// </summary>
        new int Count(string text)
        {
            lock (requests) return requests.Count(r => r.StartsWith(text));
        }

        static bool Active(string name)
        {
            // Unity's GameObject.Find returns only active objects, so an inactive island counts as
            // absent. A name with a slash is searched as a hierarchy path.
            return GameObject.Find(name) != null;
        }

        static void See(params string[] texts)
        {
            // Waits until every text shows together. On failure the message lists the texts sought
            // and the whole screen text.
            Assert.True(WaitFor(() => texts.All(Shows)), string.Join(", ", texts) + "\n" + ScreenText());
        }

        // Nothing in the game opens the map: its registered handler gets CallAreaData as AreaNotify itself sends it.
        // AreaModel's statics outlive a test's scene: the game's own DestroyAreaSceneCtrl drops them, as a new process would start.
        void OpenMap()
        {
            LogIn();
            Messenger.Broadcast(NotifyTypes.DestroyAreaSceneCtrl);
            Messenger.Broadcast(NotifyTypes.CallAreaData);
            // island_1_1 is the first island expected, so its appearance marks the map as drawn.
            Assert.True(WaitFor(() => Active("island_1_1")));
        }

        [Fact]
        public void MapShowsTheOpenedIslandsTheirNoticesAndTheLockedRanges()
        {
            OpenMap();
            // Opening sends exactly one map request, /new 3000.
            Assert.Equal(1, Count("/new 3000"));
            Assert.True(new[] { "island_1_2", "island_1_3", "island_1_4", "cloudRange_2", "cloudRange_3" }.All(Active));
            Assert.False(Active("island_2_1") || Active("cloudRange_1"));
            // Cloud tiles are named yuns/col_row. Those over the opened area, 0_0, 0_1 and 1_0,
            // are gone, while 1_1 through 14_14 remain.
            Assert.False(Active("yuns/0_0") || Active("yuns/0_1") || Active("yuns/1_0"));
            Assert.True(Active("yuns/1_1") && Active("yuns/14_14"));
            Assert.True(Active("notice_1_1/dao(Clone)") && Active("notice_1_2/futou(Clone)") && Active("notice_1_4"));
            Assert.False(Active("notice_1_3"));
            var info = GameObject.Find("cloudRange_3/info").GetComponentsInChildren<TextMesh>().Select(t => t.text);
            // The locked range lists its power requirement and then its event progress, in that
            // order.
            Assert.Equal(new[] { "需要战力 3000", "完成据点事件 1/5" }, info);
        }

        [Fact]
        public void IslandClicksShowItsGoldOrItsOwner()
        {
            OpenMap();
            Click("island_click_1_3");
            See("[AreaFontNoticePanelView(Clone)]", "title: 收益据点", "value: 产出1500金币");
            Click("island_click_1_2");
            See("[AreaIslandInfoPanelView(Clone)]", "name: 海盗船长", "info2: 战力: 3200", "dialog: 这座岛归我了");
            Click("island_click_1_4");
            // The island that has a notice sends 3004 with its coordinates 1,4 followed by 3 and
            // -1, exactly once.
            Assert.Equal(1, Count("/new 3004 1,4,3,-1"));
        }

        [Fact]
        public void BossIslandsEventUnlocksItAndReloadsTheMap()
        {
            OpenMap();
            Click("island_click_1_1");
            See("[EventBoxPanelView(Clone)]", "山贼宝库");
            Click("sureBtn");
            // Confirming the boss event sends 3002 for island 1,1 and then reloads the map, so the
            // count of /new 3000 rises to 2.
            Assert.True(WaitFor(() => Count("/new 3000") == 2));
            Assert.Equal(1, Count("/new 3002 1,1"));
            Assert.False(Shows("[EventBoxPanelView(Clone)]"));
            See("金币 × 300");
        }

        [Fact]
        public void OnlyAReachedRangeAsksToUnlockAndThenOpens()
        {
            OpenMap();
            // Range 3 is not reached yet, so clicking it asks nothing. Range 2 is reached, so it
            // asks for confirmation.
            Click("cloudRange_click_3");
            Assert.False(Shows("确认解锁迷雾"));
            Click("cloudRange_click_2");
            See("确认解锁迷雾?");
            Click("OKButton");
            Assert.True(WaitFor(() => Active("island_2_1")));
            Assert.Equal(1, Count("/new 3001 2"));
            // Unlocking range 2 removes that range and its clouds, including yuns/1_1 and
            // yuns/2_1, but range 3 stays locked.
            Assert.False(Active("cloudRange_2") || Active("yuns/1_1") || Active("yuns/2_1"));
            Assert.True(Active("cloudRange_3"));
        }
        // The tutorial: the server's step (1010) starts GuideHandler once the main screen asks for the menu state.
        void Guide(string step)
        {
            // The reply is queued before LogIn, so the step is already waiting when the main
            // screen asks for it.
            server.Push(1010, "[1010, \"" + step + "\", []]");
            LogIn();
        }

        [Fact]
        public void GuideStepShowsItsTextAndPointerAndMovesOnByItsClicks()
        {
            Guide("100");
            See("[ClipBlockPanelView(Clone)]", "descLabel: 欢迎来到冒险世界");
            // This step shows a pointer and no close button.
            Assert.NotNull(Player.Program.FindActive("pointer"));
            Assert.Null(Player.Program.FindActive("closeBtn"));
            Click("blockTop");
            See("descLabel: 这是你的头像");
            // A second click on blockTop does not advance past this text. Only the highlighted
            // hole moves the guide on.
            Click("blockTop");
            See("descLabel: 这是你的头像");
            Click("hole");
            See("descLabel: 你的队伍正在这里自动冒险");
        }

        [Fact]
        public void GuideChapterWaitsForItsEventAndTheResult()
        {
            Guide("200");
            // Step 200 shows nothing until its event is triggered.
            Assert.False(Shows("ClipBlockPanelView"));
            // The 3006 reply is the event that eventBtn0 opens. The guide's text follows the event
            // panel and then its result.
            server.Push(3006, "[3006, 1, 1, 1, 10101, [10101, \"林间小径\", \"10002\", \"前方有动静。\", 5, 4, [], 2]]");
            Click("eventBtn0");
            See("descLabel: 遇到事件了");
            Click("sureBtn");
            See("descLabel: 事件的结果会在这里显示");
        }

        [Fact]
        public void GuideTimerMovesOnAndCloseEndsTheGuide()
        {
            Guide("1000_5");
            See("[ClipBlockPanelView(Clone)]");
            // Step "1000_5" opens the panel with no text at first, and its text appears after
            // about two seconds.
            Assert.False(Shows("descLabel"));
            Wait(2);
            See("descLabel: 点击返回按钮");
            Click("closeBtn");
            Assert.False(Shows("ClipBlockPanelView"));
            // Once the guide is closed, the back-button callback must not bring it back, even
            // three seconds later.
            Messenger.Broadcast(NotifyTypes.BackBtnGuideCallback);
            Wait(3);
            Assert.False(Shows("ClipBlockPanelView"));
        }

        // The milestones: from the activities' milestone entry (the server shows it), a finished one's button takes its reward.
        [Fact]
        public void MilestonesListTheirProgressAndAFinishedOneTakesItsReward()
        {
            LogIn();
            Click("jingcaihuodongBtn");
            Click("LiChengBeiButton");
            See("[AdventureInmilestonePanelView(Clone)]", "titleLabel: 冒险到达第10层", "proLabel: 5/10", "proLabel: 8/20");
            // Only the first milestone is finished, so a second receive button is absent.
            Assert.Null(Player.Program.FindActive("receivBtn#2"));
            Click("receivBtn");
            Assert.Equal(1, Count("/new 8311 1"));
            See("[ReceiveRewardsPanelView(Clone)]", "金币 × 5000");
            Click("okBtn");
            // Closing the reward sends a second /new 8310, which refreshes the list.
            Assert.True(WaitFor(() => Count("/new 8310") == 2));
            Click("backBtn");
            Assert.False(Shows("AdventureInmilestonePanelView"));
        }
        // The battle's background: its top piece at the top of the camera's height, then bottom pieces down to its foot, no more.
        [Fact]
        public void BattleBackgroundTilesTheScreenHeight()
        {
            // The canned 7602 reply is read with its comment lines dropped. The "$name"
            // placeholder is swapped for a name before parsing, and element 1 is the battle array
            // handed to the window.
            var lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(GameServer.Server.FindReplies(), "7602.json")).Where(l => !l.TrimStart().StartsWith("//"));
            var battle = (JArray)JArray.Parse(string.Join("\n", lines).Replace("\"$name\"", "\"勇者\""))[1];
            // The callback does nothing, because the test looks only at the background.
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, battle, w => { });
            // The background counts as built once it has any child pieces.
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectsOfType<BattleBackground>().Any(b => b.transform.childCount > 0)));
            var tiles = UnityEngine.Object.FindObjectOfType<BattleBackground>().GetComponentsInChildren<SpriteRenderer>().OrderByDescending(r => r.transform.localPosition.y).ToList();
            Assert.EndsWith("1", tiles[0].sprite.name);
            Assert.True(tiles.Skip(1).All(t => t.sprite.name.EndsWith("2")));
            // Pieces are one unit tall, so half a unit above the top piece's centre and half below
            // the lowest piece's centre give the covered span. For example, a top piece at 4.5
            // gives top 5, so the foot must be at or below -5 and above -6. Pieces from 4.5 down
            // to -4.5 give -5.
            float top = tiles[0].transform.localPosition.y + 0.5f, foot = tiles.Last().transform.localPosition.y - 0.5f;
            // Neighbouring pieces sit exactly one unit apart, with no gaps or overlaps.
            Assert.True(Enumerable.Range(1, tiles.Count - 1).All(k => Math.Abs(tiles[k - 1].transform.localPosition.y - tiles[k].transform.localPosition.y - 1f) < 1e-4));
            Assert.True(foot <= -top && foot > -top - 1f);
        }

        // The login scenery's cloud strip: two pieces side by side, scrolled left and brought back after one piece's width.
        [Fact]
        public void LoginCloudStripScrollsAndWraps()
        {
            var strip = GameObject.Find("LoginScenery/Clouds").transform;
            // The second piece sits 640 to the right, which is one piece's width.
            Assert.Equal(new Vector3(640f, 300f, 0f), strip.GetChild(1).localPosition);
            float last = strip.localPosition.x;
            Wait(5);
            // Five seconds moves the strip about 150 to the left, roughly 30 a second. At that
            // speed one 640-wide piece takes about 21 seconds, which is inside the 30-second wait
            // below.
            Assert.InRange(strip.localPosition.x - last, -151f, -149f);
            // A position greater than the previous reading means the strip has jumped back. The
            // reading after the jump must be just below zero.
            Assert.True(WaitFor(() => { bool back = strip.localPosition.x > last; last = strip.localPosition.x; return back; }, 30));
            Assert.InRange(last, -1f, 0f);
        }
    }
}
