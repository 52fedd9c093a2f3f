/*
 * Drives the main adventure screen end to end: each test enters through Enter, sometimes feeds the
 * test server its own reply for a request id with server.Push, clicks named objects, then waits
 * for labels, windows, scenes or logged "/new <id> <args>" lines. Pushes made before Enter target
 * requests sent while entering (1010, 1111, 5631); pushes made after it target a later request,
 * such as the next heartbeat or click. Screens opened elsewhere are seen through Messenger
 * listeners, and several checks compare exact argument strings, so request ids and argument order
 * are part of what is tested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The main screen after login: adventure, events and their results, the player bar, the heartbeat, the menu.
    public class AdventureTests : GameRun
    {
        /// <summary>
        /// Every test that needs the main screen starts here; it fails the test unless the first of
        /// two adventure pages and the name "tester" are shown, so later checks run against a built
        /// screen.
        /// </summary>
        void Enter()
        {
            LogIn();
            Assert.True(WaitFor(() => Shows("pageLabel: 1/2") && Shows("UserNameLabel: tester")));
        }

        [Fact]
        public void SceneAsksForThePlayersPointAndTheScreenPagesAndChangesCopies()
        {
            Enter();
            // The entry request is matched in full, argument string included, so any change to how
            // the screen builds its 23005 request breaks this line.
            Assert.True(Logged("/new 23005 M(4000,3005,3004) [1],[1,1,1],[1,1,3,-1]"));
            Assert.True(Shows("copyNameLabel: [E2750e]迷雾森林[-]") && Shows("eventProBarLabel: 2/3") && Shows("boxNumLabel: 2/5"));
            Assert.True(AdventureModel.AdventureRoles.activeSelf);
            // Fight reports come only from the scene's per-frame updates, so this check passes a
            // larger wait limit (20) than the plain waits above.
            Assert.True(WaitFor(() => Shows("reportLabel: [02C2FC]剑士[-]"), 20), "the scene, run each frame, pops fight reports");

            Click("AdventureCopyItemView_1");
            // Picking the first copy item sends a second 1010 request and logs the new point's
            // arrays, whose middle array ends in 2 instead of the entry's 1.
            Assert.True(WaitFor(() => Count("/new 1010") == 2) && Logged("[1],[1,1,2],[1,1,3,-1]"), "the new point's adventure is shown");
            Click("AdventureCopyItemView_1");
            Click("AdventureCopyItemView_2");
            // Across the three clicks only one more 23005 request is logged, two in all.
            Assert.Equal(2, Count("/new 23005"));

            Click("rightBtn");
            Assert.True(WaitFor(() => Shows("pageLabel: 2/2")));
            // Paging right sends 3004 with last argument 1 and, on the last page (2/2), disables
            // the right button; paging back sends the same request with 0.
            Assert.True(Logged("/new 3004 1,1,3,1") && Shows("copyNameLabel: [E2750e]幽暗沼泽[-]") && Shows("rightBtn(disabled)"));
            Click("leftBtn");
            Assert.True(WaitFor(() => Shows("pageLabel: 1/2")) && Logged("/new 3004 1,1,3,0"));
        }

        [Fact]
        public void PagesSlideAndEnemiesWalkTheirPathWithITween()
        {
            Enter();
            var copies0 = GameObject.Find("copies0").transform;
            var copies1 = GameObject.Find("copies1").transform;
            Click("rightBtn");
            // The slide is checked by position: copies0 must move past x -519 and copies1 must
            // settle within one unit of x 0, inside a limit of 2.
            Assert.True(WaitFor(() => copies0.localPosition.x < -519f && copies1.localPosition.x > -1f && copies1.localPosition.x < 1f, 2));

            // Child 2 of EnemyPath1 is taken as the path's end point; an active enemy must come
            // within 0.05 units of it, with up to 15 allowed for the walk.
            var end = GameObject.Find("EnemyPath1").transform.GetChild(2).position;
            var enemies = GameObject.Find("Enemys").transform;
            Assert.True(WaitFor(() => enemies.Cast<Transform>().Any(e => e.gameObject.activeSelf && Vector3.Distance(e.position, end) < 0.05f), 15));
        }

        [Fact]
        public void PickedUpBoxesShowTheirItemsAndReloadTheRoles()
        {
            Enter();
            var props = new List<int>();
            // Every prop id the box items broadcast is recorded, so the later equality proves both
            // which item opens a prop window and that the other does not.
            Messenger.AddListener<int>(NotifyTypes.OpenPropWindow, id => props.Add(id));
            Click("receiveBoxBtn");
            Assert.True(WaitFor(() => Shows("AdventurePickUpPanelCtrl")));
            Assert.True(Logged("/new 3009 1,1,1") && Shows("count: 2") && Shows("count: 500"));
            Click("ItemBtnView0");
            Click("ItemBtnView1");
            // Of the two clicked items only ItemBtnView0 broadcasts, with id 1001.
            Assert.Equal(new[] { 1001 }, props);
            Click("sureBtn");
            // Confirming closes the panel and reloads through 23006 with the same M(...) list as
            // the entry's 23005 request.
            Assert.True(WaitFor(() => !Shows("AdventurePickUpPanelCtrl") && Logged("/new 23006 M(4000,3005,3004) [1],[1,1,1]")));
        }

        [Fact]
        public void BoxEventGivesItsPrizeAndItsResultsPopOneAfterAnother()
        {
            Enter();
            Click("eventBtn0");
            Assert.True(WaitFor(() => Shows("[EventBoxPanelView(Clone)] EventBoxPanelCtrl")));
            // Opening the event sends 3006 with event id 101 as last argument, and the panel shows
            // that event's title and prize.
            Assert.True(Logged("/new 3006 1,1,1,101") && Shows("title: 神秘宝箱") && Shows("text: 小药水 × 2"));
            Click("cancelBtn");
            // Cancel closes at once: the check follows the click with no wait.
            Assert.False(Shows("EventBoxPanelCtrl"));

            Click("eventBtn0");
            Assert.True(WaitFor(() => Open("sureBtn")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("EventResultBoxPanelCtrl")));
            // Confirming sends 3007 for the same event, and the result panel replaces the event
            // panel rather than stacking on it.
            Assert.True(Logged("/new 3007 1,1,1,101") && !Shows("EventBoxPanelCtrl") && Shows("descText: 恭喜获得以下物品"));
            // Finishing the event brings a 23006 reload and a second 1002 request, and records
            // "101" as the completed event id.
            Assert.True(WaitFor(() => Logged("/new 23006") && Count("/new 1002") == 2));
            Assert.Equal("101", EventsModel.CompletedEventId);

            Click("okBtn");
            // Each okBtn pops the next queued result: the box prize, then the power gain of 100,
            // then the chance adventure with 50 gold, whose CancelButton ends the chain.
            Assert.True(WaitFor(() => Shows("descText: 战斗力永久提升100")));
            Click("okBtn");
            Assert.True(WaitFor(() => Shows("ContentLabel: 奇遇降临！获得50金币")));
            Click("CancelButton");
            Assert.True(WaitFor(() => !Shows("HappenAdventureCtrl")));
        }

        [Theory]
        [InlineData(1, "EventFightingPanelCtrl", "fightBtn")]
        [InlineData(2, "EventDialogPanelCtrl", "sureBtn")]
        [InlineData(3, "EventGivePanelCtrl", "giveBtn")]
        public void EachEventTypeOpensItsPanelWhoseButtonCompletesTheEvent(int type, string panel, string button)
        {
            Enter();
            // Cases differ only in the event type, element 5 of the inner array; with type 2 it
            // reads [102, "林间小径", "10002", "前方有动静。", 5, 2, [], 2], and the panel chosen must show
            // the reply's title.
            server.Push(3006, "[3006, 1, 1, 1, 102, [102, \"林间小径\", \"10002\", \"前方有动静。\", 5, " + type + ", [], 2]]");
            Click("eventBtn0");
            Assert.True(WaitFor(() => Shows(panel)) && Shows("title: 林间小径"));
            Click(button);
            // Whatever the panel, its button completes event 102 with a 3007 request and closes
            // the panel.
            Assert.True(WaitFor(() => Logged("/new 3007 1,1,1,102") && !Shows(panel)));
        }

        [Fact]
        public void DialogHeroAndSpecialResultsChain()
        {
            Enter();
            // The result list holds three entries tagged 0, 2 and 4 in their first element,
            // expected in that order as a dialog, a new partner and a new copy.
            server.Push(3007, "[3007, 1, 1, 1, 101, [101, 0, [[0, \"老人\", 0, \"年轻人，前方危险。\"], [2, \"弓手\", \"10002\", 2], [4, [0, \"新副本开启\", \"2\", \"黄沙古道已开启\"]]]]]");
            Click("eventBtn0");
            Assert.True(WaitFor(() => Open("sureBtn")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("descText: 年轻人，前方危险。")) && Shows("step1FontValue: 对话"));
            Click("okBtn");
            Assert.True(WaitFor(() => Shows("弓手") && Shows("step1FontValue: 获得伙伴")));
            Click("okBtn");
            Assert.True(WaitFor(() => Shows("title: 新副本开启")));
            // The new copy entry carries copy "2", which must set the copy icon's sprite to
            // fuben_shamo.
            Assert.Equal("fuben_shamo", Player.Program.FindActive("copyIcon").GetComponent<UISprite>().spriteName);
            Click("okBtn");
            Assert.True(WaitFor(() => !Shows("EventResult")));
        }

        [Fact]
        public void AResultWithAnEmptyBattlePopsItsResultsAtOnce()
        {
            Enter();
            // The battle slot here is an empty array, so no BattleCtrl may open and the single [3,
            // 100] result shows straight away as a power gain of 100.
            server.Push(3007, "[3007, 1, 1, 1, 101, [101, [], [[3, 100]]]]");
            Click("eventBtn0");
            Assert.True(WaitFor(() => Open("sureBtn")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("descText: 战斗力永久提升100")) && !Shows("BattleCtrl"));
        }

        [Fact]
        public void FightResultPlaysTheBattleThenPopsTheResults()
        {
            Enter();
            // The battle is element 1 of the recorded 7602 reply file, its "$name" placeholder
            // replaced by a name before parsing, spliced into the 3007 result as the battle slot.
            var battle = (JArray)JArray.Parse(File.ReadAllText(Path.Combine(GameServer.Server.FindReplies(), "7602.json")).Replace("\"$name\"", "\"勇者\""))[1];
            server.Push(3007, "[3007, 1, 1, 1, 101, [101, " + battle + ", [[3, 100]]]]");
            Click("eventBtn0");
            Assert.True(WaitFor(() => Open("sureBtn")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("BattleCtrl")));
            // While the battle plays no result may show; results wait until its closing Button is
            // clicked.
            Assert.False(Shows("EventResult"));
            Assert.True(WaitFor(() => Open("Button"), 60));
            Click("Button");
            Assert.True(WaitFor(() => Shows("descText: 战斗力永久提升100")));
        }

        [Fact]
        public void PlayerBarBeatsRefreshesOnGoldAndOpensAndClosesTheResources()
        {
            Enter();
            Assert.True(Shows("JiangQuanLabel: 5") && Shows("XueZuanLabel: 50") && Shows("PowerLabel: 1200"));
            // The pair [4, 5000] in this reply is what JinBiLabel must show as 5000.
            server.Push(1111, "[1111, [[4, 5000]], 1200, 3, 5, 1, 1, 1, false, false, 0, false, false, [false], -1, false, null, null, false, false, -1, false]");
            int beats = Count("/new 1111");
            Wait(31);
            // After waiting 31, at least one more 1111 request must be logged than was counted
            // before.
            Assert.True(Count("/new 1111") > beats, "the bar's first refresh starts the heartbeat");
            Assert.True(WaitFor(() => Shows("JinBiLabel: 5000")));

            Click("InfoBtn");
            // InfoBtn stays enabled while the resource window is open, so the same button closes
            // it again.
            Assert.True(WaitFor(() => Shows("ResourceInfoCtrl") && !Shows("InfoBtn(disabled)")));
            Assert.True(Logged("/new 2008") && Shows("NameLabel: 天梯币") && Shows("NumLabel: 12"));
            Click("InfoBtn");
            Assert.True(WaitFor(() => !Shows("ResourceInfoCtrl")));
        }

        [Fact]
        public void LockedMainButtonsShowTheServersTipInsteadOfOpening()
        {
            // Pushed before Enter, this 1010 reply marks function 51 (wakuang) as locked, with its
            // tip text.
            server.Push(1010, "[1010, \"0\", [[51, \"挖矿\", \"wakuang\", \"挖矿将在10级开启\", 0]]]");
            Enter();
            // The lock is checked through the button's default colour: its red channel must fall
            // below 0.7.
            Assert.True(WaitFor(() => Player.Program.FindActive("wakuangBtn").GetComponent<UIButton>().defaultColor.r < 0.7f), "greyed as locked");
            Click("wakuangBtn");
            Assert.True(Shows("Content: 挖矿将在10级开启"));
            // Clicking a locked button only shows the tip; the scene stays Adventure.
            Assert.Equal("Adventure", SceneManagerController.GetInstance().CurrentScene);
        }

        [Fact]
        public void MainButtonsBroadcastTheirScreens()
        {
            Enter();
            var opened = new List<string>();
            foreach (var n in new[] { NotifyTypes.OpenRecruitListWindow, NotifyTypes.OpenActivityListWindow, NotifyTypes.OpenFoodWindow, NotifyTypes.OpenMatchMenuWindow, NotifyTypes.CallFamilyPanelData })
            {
                var name = n;
                Messenger.AddListener(name, () => opened.Add(name));
            }
            Messenger.AddListener<bool>(NotifyTypes.OpenDuiWuEditWindow, b => opened.Add("team " + b));
            Messenger.AddListener<PropType>(NotifyTypes.OpenInventoryWindow, t => opened.Add("bag " + t));
            Messenger.AddListener<FriendsModel.Tabs>(NotifyTypes.OpenFriendsWindow, t => opened.Add("friends " + t));
            // Tapped in one go, before any screen they open covers the main screen.
            foreach (var b in new[] { "zhaomuBtn", "jingcaihuodongBtn", "foodBtn", "jingjiBtn", "familyBtn", "duiwubianjiBtn", "beibaoBtn", "haoyouBtn" })
            {
                Assert.True(Open(b));
                Player.Program.Click(b);
            }
            // Broadcasts must arrive in tap order; the typed ones carry false for the team editor,
            // PropType.All for the bag and the MyFriends tab.
            Assert.Equal(new[] { NotifyTypes.OpenRecruitListWindow, NotifyTypes.OpenActivityListWindow, NotifyTypes.OpenFoodWindow, NotifyTypes.OpenMatchMenuWindow,
                NotifyTypes.CallFamilyPanelData, "team False", "bag All", "friends MyFriends" }, opened);
            Player.Program.Click("wakuangBtn");
            // The mining button does not broadcast but switches the scene to MiningMesh.
            Assert.Equal("MiningMesh", SceneManagerController.GetInstance().CurrentScene);
        }

        [Fact]
        public void HeartbeatShowsNoticesMarqueeAndTheTripleOfferThatBuysDouble()
        {
            Enter();
            // Both entry heartbeats are counted before the push, so the pushed reply answers a
            // later beat; until then no team notice shows.
            Assert.True(WaitFor(() => Count("/new 1111") == 2) && !Open("duiwubianjiNoticeSprite"));
            server.Push(1111, "[1111, [[4, 1000]], 1200, 3, 5, 1, 1, 1, true, false, 0, false, true, [true], -1, false, [\"欢迎来到冒险世界\"], [0, 30, 600], true, false, -1, false]");
            Assert.True(WaitFor(() => Shows("MarqueeLabel: 欢迎来到冒险世界"), 31));
            // One beat later the marquee, the offer window and three notice sprites appear, while
            // CatButton stays hidden.
            Assert.True(Shows("DoubleCtrl") && Open("duiwubianjiNoticeSprite") && Open("haoyouNoticeSprite") && Open("jingcaihuodongNoticeSprite") && !Open("CatButton"));
            Click("DoubleView(Clone)");
            Assert.True(WaitFor(() => Shows("ContentLabel: ") && Shows("600")));
            int doubles = Count("/new 5631");
            Click("OKButton");
            // Accepting sends 5632 with 0, asks 5631 again and closes the offer window.
            Assert.True(WaitFor(() => Logged("/new 5632 0") && Count("/new 5631") > doubles && !Shows("DoubleCtrl")));
        }

        [Fact]
        public void BothLoginHeartbeatsOpenOneOfferAndOneMarquee()
        {
            // Both heartbeats sent while entering get the same reply with a marquee and an offer.
            for (int i = 0; i < 2; i++)
                server.Push(1111, "[1111, [[4, 1000]], 1200, 3, 5, 1, 1, 1, false, false, 0, false, false, [false], -1, false, [\"欢迎来到冒险世界\"], [0, 30, 600], true, false, -1, false]");
            Enter();
            Assert.True(WaitFor(() => Count("/new 1111") == 2 && Shows("MarqueeLabel: 欢迎来到冒险世界") && Shows("DoubleCtrl")));
            Wait(1);
            // Even with two identical replies only one marquee and one offer window may exist,
            // checked a second after both were seen.
            Assert.Single(Global.It.WindowMgr.Get<MarqueeCtrl>());
            Assert.Single(Global.It.WindowMgr.Get<DoubleCtrl>());
        }

        [Fact]
        public void RandomDoubleShowsTheBadgesUntilItsTimeRunsOut()
        {
            // Pushed before Enter, the reply [5631, 2, 1.5, 3000] must show as the badge sprites
            // x2 for exp and x1.5 for gold.
            server.Push(5631, "[5631, 2, 1.5, 3000]");
            Enter();
            Assert.True(WaitFor(() => Open("ExpDouble") && Open("GoldDouble")));
            Assert.Equal("x2", Player.Program.FindActive("ExpDouble").GetComponent<UISprite>().spriteName);
            Assert.Equal("x1.5", Player.Program.FindActive("GoldDouble").GetComponent<UISprite>().spriteName);
            // The badges must hide on their own within 10, and by then a second 5631 request is
            // logged.
            Assert.True(WaitFor(() => !Open("ExpDouble") && !Open("GoldDouble"), 10));
            Assert.Equal(2, Count("/new 5631"));
        }

        [Fact]
        public void RechargeAlertCarriesTheRechargeButtonAndOpensRecharge()
        {
            Enter();
            bool recharge = false;
            Messenger.AddListener(NotifyTypes.CallRechargePanelData, () => recharge = true);
            // The box button's 3009 request is answered with an 886 alert, a reply whose first
            // element is not 3009, carrying the text 血钻不足.
            server.Push(3009, "[886, \"血钻不足\", 0, 4]");
            Click("receiveBoxBtn");
            Assert.True(WaitFor(() => Shows("Content: 血钻不足")));
            // The alert's OK button carries the sprite chongzhi, and clicking it must broadcast
            // CallRechargePanelData.
            Assert.Equal("chongzhi", Player.Program.FindActive("OK").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
            Click("OK");
            Assert.True(WaitFor(() => recharge));
        }

        [Fact]
        public void GiftCodePromptPostsTheCodeAndPrizeWindowsShowTheirItems()
        {
            Enter();
            // What the activities' gift code button sends.
            Messenger.Broadcast(NotifyTypes.OpenPromptWindow, new PromptModel { sTitle = "礼品码", sMsg = "输入礼品码", dOkCallback = code => NetWork.Post(Modules.GetActiveCodePrize, new JArray(code)) });
            Assert.True(WaitFor(() => Shows("PromptCtrl")));
            TypeInto("Input Field", "ABC123");
            Click("OKButton");
            Assert.True(WaitFor(() => Shows("SimplePrizeListCtrl")));
            Assert.True(Logged("/new 1012 \"ABC123\"") && Shows("title: 获得奖励") && Shows("text: 小药水 x 5"));
            Click("sureBtn");
            Assert.True(WaitFor(() => !Shows("SimplePrizeListCtrl")));

            bool closed = false;
            // onClose is a static hook; sureBtn on the prize window must call it.
            PrizeListModel.onClose = () => closed = true;
            Messenger.Broadcast(NotifyTypes.OpenPrizeWindow, new PrizeListModel { sTitle = "首充奖励", sDesc = "充值成功", sIconId = "10001", iQuality = 3,
                list = new List<DropModel> { new DropModel { sIconId = "9002", sName = "金币", iCount = 500, dropType = DropType.Resource } } });
            // The drop shows as name × count, here 金币 × 500.
            Assert.True(WaitFor(() => Shows("PrizeListCtrl")) && Shows("金币 × 500"));
            Click("sureBtn");
            Assert.True(WaitFor(() => !Shows("PrizeListCtrl")) && closed);
        }

        [Fact]
        public void MenuTabsSettingsRenameAndLogout()
        {
            Enter();
            Click("caidanBtn");
            Assert.True(WaitFor(() => Shows("MenusCtrl")));
            // Opening the menu sends 10008 and shows 3 of 5 members, with DuiWuButton marked [x].
            Assert.True(Logged("/new 10008") && Shows("MemberLabel: 3/5") && Shows("DuiWuButton[x]"));

            Click("ChengZhangButton");
            // The ChengZhang tab shows JueXingButton and hides YiLanButton.
            Assert.True(Open("JueXingButton") && !Open("YiLanButton"));
            Click("SheZhiButton");
            Assert.True(Shows("NameLabel: tester"));
            int music = PlayerPrefs.GetInt("music"), sound = PlayerPrefs.GetInt("sound");
            Click("MusicButton");
            Click("SoundButton");
            // Each button flips its PlayerPrefs int, so the values must differ from those read
            // before.
            Assert.NotEqual(music, PlayerPrefs.GetInt("music"));
            Assert.NotEqual(sound, PlayerPrefs.GetInt("sound"));

            Click("RenameButton");
            Assert.True(WaitFor(() => Shows("ChangeNameCtrl")) && Shows("CostLabel: 改名需要花费20血钻"));
            TypeInto("Input Field", "新名字");
            Click("OkBtn");
            // Renaming sends 1004 with the new name and charges the shown 20: XueZuanLabel goes
            // from the 50 shown after Enter to 30.
            Assert.True(WaitFor(() => Shows("UserNameLabel: 新名字") && Shows("XueZuanLabel: 30")) && Logged("/new 1004 \"新名字\""));

            Click("LoginoutButton");
            Assert.True(WaitFor(() => Shows("LoginViewCtrl")));
            // Logging out returns to the login window and the login scene.
            Assert.Equal("login", SceneManagerController.GetInstance().CurrentScene);
        }

        [Fact]
        public void LockedMenuFunctionOpensOnlyAfterItIsBought()
        {
            Enter();
            // This 10008 reply lists function 1 (神殿) as locked, with its description and a cost of
            // 100.
            server.Push(10008, "[10008, [\"0\", [[1, \"神殿\", \"1003\", \"神殿可以供奉英雄\", 100]]], [\"tester\", [], 1200, 3, 5, 1, 1, 1, 1, 100, \"10001\", 1, 0, 0]]");
            bool temple = false;
            Messenger.AddListener(NotifyTypes.OpenTempleWindow, () => temple = true);
            Click("caidanBtn");
            Assert.True(WaitFor(() => Shows("MenusCtrl")));
            Click("ChengZhenButton");
            Assert.True(Open("LockSprite"));
            Click("ShenDianButton");
            // Clicking the locked temple opens the unlock window instead of broadcasting
            // OpenTempleWindow.
            Assert.True(WaitFor(() => Shows("FunctionEnableCtrl")) && Shows("DescLabel: 神殿可以供奉英雄") && Shows("CostLabel: 100"));
            Assert.False(temple);
            Click("OkBtn");
            // Buying sends 1011 with function id 1, clears the lock sprite and closes the window;
            // the next click then opens the temple.
            Assert.True(WaitFor(() => Logged("/new 1011 1") && !Open("LockSprite") && !Shows("FunctionEnableCtrl")));
            Click("ShenDianButton");
            Assert.True(temple);
        }
    }
}
