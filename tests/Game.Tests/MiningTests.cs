/*
 * Tests the mining scene: entering it, digging, harvesting and blasting tiles, mining events, the
 * HUD's map and reset buttons, and the pickaxe and detonator shops. It also tests the hidden-mine
 * game, which runs in a WebView. Each test enters through Mine and then taps screen points or
 * named widgets. It checks the /new requests sent, together with labels and objects. Replies
 * queued with server.Push before an action replace the default reply for that command. A tile
 * tapped 80 px to the left is one column lower: Soil at 320 is column 10000, 240 is 9999 and
 * Granite at 160 is 9998, as the requests below show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Mining - the scene, digging, harvesting, events, the map, strength and detonators, the hidden-mine game.
    public class MiningTests : GameRun
    {
        // Screen points of the tiles under the start (the camera on X 1, Y 1, 80 px a tile; see replies/2016.json): row 1 holds
        // granite, iron in stone, soil, hard stone, groundwater from left to right; the event lies under the soil.
        const string Granite = "160,420", Soil = "320,420", HardStone = "400,420", Water = "480,420", EventTile = "320,340";

        /// <summary>
        /// Hides the inherited WaitFor, as LoginRun does, so calls without a timeout here wait 30
        /// seconds.
        /// </summary>
        static new bool WaitFor(System.Func<bool> done, float seconds = 30)
        {
            return GameRun.WaitFor(done, seconds);
        }

        // From the main screen's mining button into scene "MiningMesh", its HUD and tiles loaded.
        void Mine()
        {
            LogIn();
            Click("wakuangBtn");
            // The scene counts as loaded once the position label reads the start, X 1 and Y 1, and
            // the /new 2015 request has gone out. The extra second lets the tiles be drawn.
            Assert.True(WaitFor(() => Shows("PosInfoLabel: X:1      Y:1") && Logged("/new 2015")));
            Wait(1);
        }

        // A finger on the scene at a screen point, as the Player's "click X,Y".
        static void Tap(string point)
        {
            // The point string is a screen x,y pair. Each tap waits one second so the scene can
            // react.
            Player.Program.Click(point);
            Wait(1);
        }

        static Vector3 Camera()
        {
            return GameObject.Find("MiningMainCamera").transform.localPosition;
        }

        [Fact]
        public void EnteringLoadsTheHudAndDrawsTheTilesInView()
        {
            Mine();
            Assert.Equal("MiningMesh", SceneManagerController.GetInstance().CurrentScene);
            Assert.True(Shows("Thumb: 8/10") && Shows("DepthInfoLabel: 1") && Shows("HammerLevelLabel: 3") && Shows("Label: 3"));
            Assert.True(Shows("Boss2Label: X:5\\nY:3\\n[FF0000]") && Shows("Boss1Label: Lv:2\\n[FF0000]x1"));
            Assert.True(Logged("/new 20060 M(2006,1010)") && Logged("/new 2016") && Logged("/new 2015"));
            // Chunk 0_500 (columns 10000-10019): 8 tiles, two with an ore or event drawn over them; 0_499 holds the other 5.
            Assert.Equal(40, GameObject.Find("trunk0_500").GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.Equal(24, GameObject.Find("trunk0_499").GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        }

        [Fact]
        public void ATappedRockIsDugUntilItsTimerEndsAndItsOreHarvested()
        {
            Mine();
            Tap(Soil);
            Assert.True(WaitFor(() => Logged("/new 2001 10000,1") && GameObject.Find("miningDigTools_1_10000") != null));
            // Digging the soil under the start moves the position label to Y 2.
            Assert.True(Shows("PosInfoLabel: X:1      Y:2"));
            Wait(1.5f);
            var bar = GameObject.Find("miningDigTools_1_10000/tool_item1/tool_item2").transform.localScale.x;
            var left = GameObject.Find("miningDigTools_1_10000/tool_item1/tool_progress").GetComponent<TextMesh>().text;
            // After 1.5 seconds the progress bar is partly filled and the countdown reads 2 or 3
            // seconds left. Two values are accepted to allow for timing.
            Assert.True(bar > 0.3f && bar < 1f && (left == "00:02" || left == "00:03"), bar + " " + left);
            // Dug out: the ore waits in its frame for the harvest.
            Assert.True(WaitFor(() => !Open("tool_btn1") && !Open("tool_item1"), 5));
            Click("mining_select");
            // Harvesting sends 2002 for the same tile and removes its dig tools. The depth label
            // then moves to 2, and no speed-up request was needed.
            Assert.True(WaitFor(() => Logged("/new 2002 10000,1") && GameObject.Find("miningDigTools_1_10000") == null));
            Assert.True(WaitFor(() => Shows("DepthInfoLabel: 2")));
            Assert.False(Logged("/new 2004"));
        }

        [Fact]
        public void ADigIsCancelledAfterItsConfirmAndAnotherSpedUp()
        {
            Mine();
            Tap(Soil);
            Assert.True(WaitFor(() => Open("tool_btn2")));
            Click("tool_btn2");
            Assert.True(Shows("ContentLabel: 确定停止挖这块吗？"));
            Click("OKButton");
            // Stopping a dig asks for confirmation first. Once confirmed it sends 2005 and removes
            // the tile's tools.
            Assert.True(WaitFor(() => Logged("/new 2005 10000,1") && GameObject.Find("miningDigTools_1_10000") == null));
            Tap("240,420");
            Assert.True(WaitFor(() => Logged("/new 2001 9999,1") && Open("tool_btn1")));
            Click("tool_btn1");
            // Speeding up sends 2004 and leaves the tile ready to harvest at once.
            Assert.True(WaitFor(() => Logged("/new 2004 9999,1") && !Open("tool_btn1") && Open("mining_select")));
        }

        [Fact]
        public void GraniteIsBlastedOnlyAfterItsConfirm()
        {
            Mine();
            Tap(Granite);
            // No blast request goes out before the confirmation.
            Assert.True(Shows("ContentLabel: 花岗岩太硬了，要用1个雷管炸开吗？") && !Logged("/new 2007"));
            Click("OKButton");
            Assert.True(WaitFor(() => Logged("/new 2007 9998,1")));
            // Granite is blasted with 2007 instead of being dug, so no 2001 request is sent.
            Assert.False(Logged("/new 2001"));
        }

        [Fact]
        public void HarderRockAlertsAndAFullQueueDigsNoMore()
        {
            Mine();
            Tap(Water);
            // Groundwater is refused on the client with an alert.
            Assert.True(Shows("Content: 这里太硬了，现在的镐子挖不动"));
            Click("OK");
            Tap(Soil);
            Assert.True(WaitFor(() => Open("tool_btn1")));
            Tap(HardStone);
            Assert.True(Shows("挖矿队列已满"));
            // With one dig running, the queue counts as full, so the hard stone tap sends nothing
            // and only one 2001 request exists.
            Assert.Equal(1, Count("/new 2001"));
        }

        [Fact]
        public void AnEventTileOpensItsPanelAndItsResult()
        {
            Mine();
            Tap(EventTile);
            Assert.True(WaitFor(() => Logged("/new 2009 10000,2") && Shows("title: 矿工的遗物")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Logged("/new 2010 10000,2") && Open("EventResultBoxPanelView(Clone)")));
            Assert.True(Shows("text: 金币 × 200") && !Open("EventBoxPanelView(Clone)"));
            // Finishing the event tile moves the depth label to 3.
            Assert.True(WaitFor(() => Shows("DepthInfoLabel: 3")));
        }

        [Fact]
        public void ABossInTheResultIsFoughtAgain()
        {
            Mine();
            // This 2010 result carries a boss, which brings up the encounter message before the
            // usual result.
            server.Push(2010, "[2010, 10000, 2, [30002, 0, [[100, \"石巨人\"]]], [[10000, 2, 2, 0, 100, 0]]]");
            Tap(EventTile);
            Assert.True(WaitFor(() => Open("sureBtn")));
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("奇遇降临！获得石巨人金币")));
            Click("OKButton");
            // After the boss, the game sends 2014 for the tile and asks for 2010 again, and then
            // shows the ordinary reward.
            Assert.True(WaitFor(() => Logged("/new 2014 10000,2") && Count("/new 2010") == 2 && Shows("text: 金币 × 200")));
        }

        [Fact]
        public void HudButtonsFocusSwitchTheMapResetAndLeave()
        {
            Mine();
            Click("FangDaShiYeButton");
            // The map view hides the main view's World object and shows the map chunks.
            Assert.True(Open("SmallViewButton") && !Open("ChongZhiButton") && GameObject.Find("World") == null);
            Assert.NotNull(GameObject.Find("mapTrunk0_500"));
            // A long press on the map jumps there: 5 map tiles right of the start, and back on the main view.
            Player.Program.Press("400,480", 1.5f);
            Wait(1);
            Assert.True(Open("ChongZhiButton") && GameObject.Find("World") != null);
            // Each column is 0.8 units wide with its centre 0.4 in, so column 10005 puts the
            // camera at 8004.4. The button below returns it to column 10000, at 8000.4.
            Assert.Equal(10005 * 0.8f + 0.4f, Camera().x, 2);
            Click("DangQianWaJueButton");
            Assert.Equal(10000 * 0.8f + 0.4f, Camera().x, 2);
            // The blinking statue boss shows the event tiles one by one: the one under the start.
            Click("Sprite");
            // Rows run downward, so row 2 puts the camera at y -(1.6 + 0.4) = -2.
            Assert.Equal(-(2 * 0.8f + 0.4f), Camera().y, 2);
            Click("ChongZhiButton");
            Click("OKButton");
            // Confirming the reset sends 2003 and then reloads both 2016 and 2015.
            Assert.True(WaitFor(() => Logged("/new 2003") && Count("/new 2016") == 2 && Count("/new 2015") == 2));
            Click("FloorButton");
            // Leaving clears MiningModel.MeshSceneCtrl, and the adventure view replaces the mining
            // view.
            Assert.True(WaitFor(() => SceneManagerController.GetInstance().CurrentScene == "Adventure" && MiningModel.MeshSceneCtrl == null));
            Assert.True(WaitFor(() => Open("AdventureMainView(Clone)") && !Open("MiningView(Clone)")));
        }

        [Fact]
        public void TheWorkshopIsLockedUntilItsLevel()
        {
            // This 20060 reply replaces the default state, and its workshop entry leads to the
            // locked message.
            server.Push(20060, "[20060, [[3, 8, 10, 1, 7200, 300, 600, 2, 0], null, 3], [\"0\", [[58, \"工坊\", \"\", \"\", 0]]]]");
            Mine();
            Click("GongFangButton");
            Assert.True(Shows("工坊40级开放"));
        }

        [Fact]
        public void ADetonatorIsBoughtAndTheShopRefreshed()
        {
            Mine();
            Click("Button");
            Assert.True(WaitFor(() => Open("BuyDetonatorView(Clone)") && Shows("SaleTimeLabel: 01:00:00")));
            Click("buyBtn#2");
            // Buying a detonator refreshes both the shop with 10050 and the mining state with
            // 20060.
            Assert.True(WaitFor(() => Logged("/new 10051 M(6001) [3002,1]") && Count("/new 10050") == 2 && Count("/new 20060") == 2));
            Click("Button#3");
            Assert.True(WaitFor(() => !Open("BuyDetonatorView(Clone)")));
        }

        [Fact]
        public void PickaxesAreBoughtSeveralAtOnceFilledAndTheOfferCountsDownSteadily()
        {
            Mine();
            Click("Button#2");
            Assert.True(WaitFor(() => Open("BuyStrengthView(Clone)") && Shows("SaleTimeLabel: 02:00:00")));
            Click("buyBtn#2");
            Assert.True(Shows("TitleLabel: 花费25血钻购买1个镐子"));
            // RightButton raises the amount, so the purchase goes out for two pickaxes.
            Click("RightButton");
            Click("OKButton");
            Assert.True(WaitFor(() => Logged("/new 10051 M(6001) [2001,2]") && Count("/new 10053") == 2));
            // Refreshed after the purchase: its countdown restarts and still ticks once a second.
            Wait(3.5f);
            // The shop countdown restarts at 02:00:00 after the refresh. About 3.5 seconds later
            // it should read 56 to 58 seconds below two hours, which allows for timing.
            Assert.True(new[] { "56", "57", "58" }.Any(s => Shows("SaleTimeLabel: 01:59:" + s)), ScreenText());
            Click("buyBtn");
            Assert.True(WaitFor(() => Shows("ContentLabel: 花费20血钻将镐子补满？")));
            Click("OKButton");
            // Filling the pickaxes sends 2012 and a third 20060 request.
            Assert.True(WaitFor(() => Logged("/new 2012") && Count("/new 20060") == 3));
        }

        [Fact]
        public void TheHiddenMineGameEndsInGameOverAndOffersAnother()
        {
            Mine();
            Click("HiddenMineButton");
            Assert.True(WaitFor(() => Shows("freeNumLabel: 今日免费次数：3") && Shows("bestRecordLabel: 最好成绩：12.34秒") && Shows("timerLabel: 01:00:00")));
            Click("button0");
            Assert.True(Shows("ContentLabel: 挖掘需要2小时，消耗5把镐子，开始吗？"));
            Click("OKButton");
            Assert.True(WaitFor(() => Open("WebView")));
            // The reply queued here becomes the state the game loads after the game-over report.
            server.Push(2017, "[2017, [301, 302, 303], 0, 5, 3600000, \"\", 12340, 2, 0, 20, 301, 2]");
            TypeInto("WebView", "gameover?seconds=12.5");
            // The WebView reports the time in seconds, and the request carries milliseconds: 12.5
            // becomes 12500, together with the mine id 301.
            Assert.True(WaitFor(() => Logged("/new 2019 301,12500") && Count("/new 2017") == 2));
            Assert.True(WaitFor(() => Shows("ContentLabel: 用时12.5秒，还有2次免费机会，再来一次？") && !Open("WebView")));
            Click("OKButton");
            Assert.True(WaitFor(() => Open("WebView")));
        }

        [Fact]
        public void TheHiddenMineWithoutPickaxesLeadsToTheInventory()
        {
            Mine();
            server.Push(2017, "[2017, [301, 302, 303], 0, 20, 3600000, \"\", 0, 3, -1, 20, 0, 2]");
            Click("HiddenMineButton");
            Assert.True(WaitFor(() => Open("button0")));
            Click("button0");
            Assert.True(Shows("ContentLabel: 镐子还差12把，去背包看看？"));
            Click("OKButton");
            Assert.True(WaitFor(() => Open("InventoryView(Clone)")));
            // Without enough pickaxes, the game opens the inventory and not the WebView.
            Assert.False(Open("WebView"));
        }

        [Fact]
        public void HiddenMineRewardsAreReceived()
        {
            Mine();
            server.Push(2017, "[2017, [301, 302, 303], 0, 5, 3600000, \"\", 9870, 2, 1, 20, 302, 2]");
            Click("HiddenMineButton");
            Assert.True(WaitFor(() => Shows("stateMsgLabel: 挖掘完成，点宝箱领取奖励")));
            Click("button1");
            // The best time of 9870 in the queued reply shows as 9.87 seconds.
            Assert.True(WaitFor(() => Logged("/new 2018") && Shows("text: 金币 × 500") && Shows("title: 最好成绩9.87秒，获得奖励")));
            Click("okBtn");
            // Closing the reward asks for 2017 again.
            Assert.True(WaitFor(() => Count("/new 2017") == 2 && !Open("ReceiveRewardsPanelView(Clone)")));
        }

        [Fact]
        public void ThePickaxeBarRefillsAPickaxeWhenItsTweenEnds()
        {
            // This 20060 reply replaces the default state. With it, a pickaxe is added before the
            // 6-second wait below runs out.
            server.Push(20060, "[20060, [[3, 8, 10, 1, 7200, 4, 600, 2, 0], null, 3], [\"0\", []]]");
            Mine();
            var slider = Player.Program.FindActive("ChuZiSlider").GetComponent<UISlider>();
            Assert.True(slider.value > 0.99f && Shows("Thumb: 8/10"));
            // The bar's tween ending adds one pickaxe, taking the count from 8/10 to 9/10.
            Assert.True(WaitFor(() => Shows("Thumb: 9/10"), 6));
            // The next pickaxe's bar starts over.
            Wait(5);
            // After the refill the slider starts again from low, so five seconds later it sits
            // between 0.01 and 0.5 while the count stays at 9.
            Assert.InRange(slider.value, 0.01f, 0.5f);
            Assert.True(Shows("Thumb: 9/10"));
        }
    }
}
