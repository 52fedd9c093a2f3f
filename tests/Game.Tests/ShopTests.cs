/*
 * Drives the shop and activity screens through GameRun's helpers: each test logs in, clicks named
 * buttons, then checks screen text and logged server requests. Start, Hub and Menu build on each
 * other, so every test begins on the main screen, and Hub can switch to the Android channel first.
 * server.Push sets the reply a module gets before its screen asks for it. Several tests patch
 * recorded JSON replies with Replace, so they depend on the exact text of those files. If a
 * pattern is not found, the reply goes out unchanged and a later assertion fails instead.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The activity hub and its screens, recharge (unpaid), month card, the money tree, the mall, the chamber
    // of commerce, sign-in, the new-player rewards, the announcement board and the resource info.
    public class ShopTests : GameRun
    {
        // Game time runs ahead of the clock: give the server's replies room on a busy machine.
        static new bool WaitFor(System.Func<bool> done, float seconds = 30)
        {
            // Hides GameRun.WaitFor with a 30-second default, so every plain WaitFor in this class
            // gets the longer limit; calls that pass their own seconds, such as 60, 40 or 13,
            // still set it.
            return GameRun.WaitFor(done, seconds);
        }

        static void Shown(string text)
        {
            // The whole screen text is appended to the failure message so a missing label can be
            // located.
            Assert.True(WaitFor(() => Shows(text)), "not shown: " + text + "\n" + ScreenText());
        }

        // The main screen, once its reply is in.
        void Start()
        {
            LogIn();
            // Also waiting for jingcaihuodongBtn keeps Hub from clicking before that button
            // exists.
            Assert.True(WaitFor(() => Open("AdventureMainView(Clone)") && Open("jingcaihuodongBtn")), ScreenText());
        }

        // From the main screen, as a mobile build (Android channel) or the PC one, into the activity hub's entry.
        void Hub(string entry = null, bool mobile = false)
        {
            Start();
            // Set after LogIn and before the hub click, so the hub and its screens read the
            // Android channel; with the default the channel is left as it was.
            if (mobile) ConfigMapping.It.currentChannnelType = ConfigMapping.ChannnelTye.Android;
            Click("jingcaihuodongBtn");
            // The hub replaces the main screen, and both conditions must hold before an entry is
            // clicked.
            Assert.True(WaitFor(() => Open("ActivityListView(Clone)") && !Open("AdventureMainView(Clone)")));
            // A null entry stops at the hub itself, as the red-dot test needs.
            if (entry != null) Click(entry);
        }

        /// <summary>
        /// Reaches a screen grouped under ChengZhenButton, such as the mall or the chamber of
        /// commerce, by three clicks in this order.
        /// </summary>
        void Menu(string button)
        {
            Start();
            Click("caidanBtn");
            Click("ChengZhenButton");
            Click(button);
        }

        [Fact]
        public void TheHubOpensFromTheMainScreenWithItsEntriesAndRedDots()
        {
            Hub();
            Assert.True(Logged("/new 7310"));
            foreach (var entry in new[] { "SignInButton", "RechargePrizeButton", "MonthVIPButton", "AChargePrizeButton", "DChargePrizeButton",
                "CChargePrizeButton", "ContinueReCharge", "TenChance", "BoardButton", "GiftCodeButton", "LiChengBeiButton" })
                Assert.True(Open(entry), entry);
            // ShareButton is expected to stay hidden while the other entries show.
            Assert.False(Open("ShareButton"));
            // Flips the first and third of the five flags in the 1111 reply; the dots expected
            // next tie those flags to SignInButton and MonthVIPButton, while RechargePrizeButton
            // and AChargePrizeButton stay dark.
            server.Push(1111, Reply("1111.json").Replace("[false, false, false, false, false]", "[true, false, true, false, false]"));
            // Reads whether the entry's TipSprite child is active, which is how a red dot shows.
            System.Func<string, bool> dot = entry => Player.Program.FindActive(entry).transform.Find("TipSprite").gameObject.activeSelf;
            // Gives the pushed 1111 reply up to 60 seconds to arrive and light both dots.
            Assert.True(WaitFor(() => dot("SignInButton") && dot("MonthVIPButton"), 60));
            Assert.False(dot("RechargePrizeButton") || dot("AChargePrizeButton"));
        }

        [Fact]
        public void SignInReceivesTodaysItemAndTheMissedDay()
        {
            Hub("SignInButton");
            Shown("NameLabel: 剑士");
            // TimesLabel starts at 6; claiming Button#2 lowers it to 5.
            Assert.True(Shows("TimesLabel: 6") && Shows("Button: [0088FF]领取[-]"));
            Click("Button#2");
            Shown("TimesLabel: 5");
            Assert.True(Logged("/new 7101"));
            // Counts screen lines carrying the red 已领取 mark: two days show as received after the
            // claim.
            Assert.Equal(2, ScreenText().Split('\n').Count(l => l.Contains("[FF0000]已领取")));
            Click("retroactiveBtn");
            Shown("title: 可补签1天");
            // The dialog states the cost of 20 per missed day and the gold it gives.
            Assert.True(Shows("descText: 每天补签花费20血钻，补签可获得：\\n金币*5000") && Shows("step1FontValue: 20血钻"));
            Click("okBtn");
            // A makeup sign-in sends 7103, sends 7100 a second time for the list and closes the
            // panel, after which TimesLabel is back at 6.
            Assert.True(WaitFor(() => Logged("/new 7103") && Count("/new 7100") == 2 && !Open("RetroactivePanelView(Clone)")));
            Shown("TimesLabel: 6");
        }

        [Fact]
        public void NewPlayerRewardsReceiveTodaysDay()
        {
            Start();
            ClickWhenShown("CatButton");
            Shown("DayLabel: 第七天");
            // Only the middle day, index 1, starts enabled.
            Assert.True(Shows("DayButton0(disabled)") && Shows("DayButton2(disabled)") && !Shows("DayButton1(disabled)"));
            // Prepares the 7870 reply the claim will fetch, with its second and third fields
            // changed so that day 1 shows disabled afterwards.
            server.Push(7870, Reply("7870.json").Replace("[7870, 1, false,", "[7870, 2, true,"));
            Click("DayButton0");
            // Clicking the disabled day 0 must send no 7871.
            Assert.False(Logged("/new 7871"));
            Click("DayButton1");
            Assert.True(WaitFor(() => Shows("DayButton1(disabled)")));
            Assert.True(Logged("/new 7871") && Count("/new 7870") == 2);
        }

        [Fact]
        public void RechargeGoesToThePaymentSdkWhichAnswersUnpaid()
        {
            Start();
            // Without the Android channel, the PC test below shows that recharge opens no panel
            // and posts no 6100.
            ConfigMapping.It.currentChannnelType = ConfigMapping.ChannnelTye.Android;
            bool? paid = null;
            // Records the flag the payment path reports; null until it answers.
            Messenger.AddListener<bool>(NotifyTypes.RechargeCompleted, flag => paid = flag);
            Click("RechargeBtn");
            Shown("rechargeBtnLabel: 30 元");
            Assert.True(Logged("/new 6100 \"android\"") && Shows("descLabel: 首充双倍") && Shows("descLabel: 额外赠送30血钻"));
            Click("rechargeBtn_1");
            Assert.True(WaitFor(() => paid != null));
            // The payment handler answers unpaid, so the flag is false.
            Assert.False(paid.Value);
            // The last order holds an order id, the amount 30 and the value 6 that also goes out
            // in 6101.
            Assert.Equal(new[] { "PAY20240501000001", "30", "6" }, RechargeHandler.lastOrder);
            // After the unpaid answer the list (6100) is requested a second time.
            Assert.True(Logged("/new 6101 30,6") && WaitFor(() => Count("/new 6100") == 2));
        }

        [Fact]
        public void OnPcRechargeOpensThePayPageAndPostsNothing()
        {
            Start();
            Click("RechargeBtn");
            // Two seconds give a late panel or request time to appear before the check.
            Wait(2);
            Assert.False(Open("RechargePanelView(Clone)") || Logged("/new 6100"));
        }

        [Fact]
        public void MonthCardGivesItsDailyPrizeAndIsBoughtOnlyWhenPaid()
        {
            Hub("MonthVIPButton", true);
            Shown("TitleLabel: 中级月卡");
            // Records the card widget's height; receiving the daily prize must not resize it.
            var card = Player.Program.FindActive("0").GetComponent<UIWidget>();
            int height = card.height;
            Click("GetButton");
            Shown("TipLabel: [FF0000]已领取[-]");
            Assert.True(Logged("/new 7201 1") && Shows("DayLabel: 19") && Shows("text: 血钻 × 50"));
            Assert.Equal(height, card.height);
            Click("sureBtn");
            Click("BuyButton");
            // Buying sends 6101 with 50,2, but until the handler answers, the card info (7200) is
            // not requested again.
            Assert.True(WaitFor(() => Logged("/new 6101 50,2")));
            Wait(2);
            Assert.Equal(1, Count("/new 7200"));
            // Patches the 7200 reply to a bought card: the first flag turns true and the 0 before
            // 每日 becomes 30, which then shows as DayLabel 30.
            server.Push(7200, Reply("7200.json").Replace("false, false, 0, \"每日", "true, false, 30, \"每日"));
            // A paid answer triggers the refresh that picks up the patched reply.
            RechargeHandler.Answer(true);
            Shown("text: 血钻 x 500");
            Assert.True(Shows("DayLabel: 30") && Open("GetButton"), ScreenText());
        }

        [Fact]
        public void RechargePrizesShowTheBadgeAndGiveAPrize()
        {
            Hub("RechargePrizeButton", true);
            Shown("DiamondsCountLabel: 150");
            Assert.True(Shows("SliderLabel: 150/1000") && Shows("Desc: 累计充值1000血钻可获得充值徽章"));
            var role = Player.Program.FindActive("RoleIcon(Clone)");
            // The role icon must hold exactly one UI2DSprite.
            Assert.Single(role.GetComponentsInChildren<UI2DSprite>());
            Click("Button");
            Shown("descText: 充值奖励已发放，感谢您的支持！");
            Assert.True(Logged("/new 7301 2") && Shows("text: 剑士 × 1") && !Open("Button#2"));
            Click("sureBtn");
            Click("BuyButton");
            Shown("[RechargePanelView(Clone)]");
            Wait(1);
            Click("backBtn");
            // Leaving the recharge panel opened from BuyButton should request 10016 a second time.
            Assert.True(WaitFor(() => Count("/new 10016") == 2));
        }

        [Fact]
        public void DiamondRechargeActivityCountsDownAndChecksTheAmount()
        {
            Hub("DChargePrizeButton");
            Shown("DiamondsLabel: 活动时间：5月1日至5月7日\\n活动期间已充值120血钻");
            Assert.True(Shows("TimeLabel: 3天0小时"));
            // The countdown moving from 3天0小时 to 2天23小时 shows the label updates while the screen
            // is open.
            Assert.True(WaitFor(() => Shows("TimeLabel: 2天23小时")));
            Click("Button#2");
            // Button#2 needs 300 and 120 has been charged, so the shortfall shown is 300 - 120 =
            // 180, and no 7305 goes out.
            Shown("Content: 还差180血钻才能领取");
            Click("OK");
            Assert.False(Logged("/new 7305"));
            Click("Button#1");
            Shown("text: 宝箱 x 1");
            // Claiming Button#1 sends 7305 with 1,2, and Button#2 is gone afterwards.
            Assert.True(Logged("/new 7305 1,2") && !Open("Button#2"));
        }

        [Fact]
        public void CountdownsOfClosedActivitiesDoNotReopenThem()
        {
            // Replies for 7304, 7308 and 7500 are pushed before their screens open, so each screen
            // is filled from these short replies.
            server.Push(7304, "[7304, \"5月1日\", \"5月7日\", 3000, 0, 0, []]");
            server.Push(7308, "[7308, \"5月1日\", \"5月7日\", 3000, 0, []]");
            Hub("DChargePrizeButton");
            Assert.True(WaitFor(() => Open("DiamondRechargeView(Clone)")));
            Click("BackButton");
            Click("TenChance");
            Assert.True(WaitFor(() => Open("TenChanceActivityView(Clone)")));
            Click("BackButton");
            Click("BackButton");
            server.Push(7500, "[7500, 3000, 20, [], 0, -1]");
            Click("caidanBtn");
            Click("ChengZhenButton");
            Click("ShangHuiButton");
            Assert.True(WaitFor(() => Open("COfCPanelView(Clone)")));
            Click("backBtn");
            // Five seconds after all three screens are closed, each module must still have been
            // requested just once and no screen reopened by its countdown.
            Wait(5);
            Assert.True(Count("/new 7304") == 1 && Count("/new 7308") == 1 && Count("/new 7500") == 1, ScreenText());
            Assert.False(Open("DiamondRechargeView(Clone)") || Open("TenChanceActivityView(Clone)") || Open("COfCPanelView(Clone)"));
        }

        [Fact]
        public void ConsumeDiamondActivityGivesAPrize()
        {
            Hub("CChargePrizeButton");
            Shown("DiamondsLabel: 活动时间：5月1日至5月7日\\n活动期间已消费80血钻");
            Assert.True(Logged("/new 73041 M(7304) [2]") && Shows("DiamondLabel: 200"));
            Click("Button#2");
            Shown("text: 小药水 x 5");
            // After the claim, Button#1 remains and Button#2 is gone.
            Assert.True(Logged("/new 73051 M(7305) [2,2]") && Open("Button#1") && !Open("Button#2"));
        }

        [Fact]
        public void ContinuousRechargeGivesADayAndRefreshes()
        {
            Hub("ContinueReCharge");
            Shown("DaysLabel: 活动时间：5月1日至5月7日\\n已连续充值2天");
            Assert.True(Shows("DayLabel: 第1天") && Shows("DayLabel: 第3天"));
            Click("Button#1");
            Shown("text: 血钻 x 100");
            // The claim sends 7307 with 2, and the activity (7306) is requested again.
            Assert.True(Logged("/new 7307 2") && WaitFor(() => Count("/new 7306") == 2));
        }

        [Fact]
        public void AChargePrizeGivesAPrizeAndRefreshes()
        {
            Hub("AChargePrizeButton");
            Shown("NeedLabel: 100");
            // The button is disabled while 60 of the 100 needed is charged.
            Assert.True(Shows("AmountLabel: 活动时间：5月1日至5月7日\\n活动期间已充值60血钻") && Shows("Button(disabled)"));
            Click("Button#1");
            Shown("text: 金币 x 5000");
            Assert.True(Logged("/new 7303 1") && WaitFor(() => Count("/new 7302") == 2));
        }

        [Fact]
        public void TenDrawActivityChecksTheDrawsAndLeadsToRecruit()
        {
            Hub("TenChance");
            Shown("DiamondsLabel: 活动时间：5月1日至5月7日\\n活动期间已十连抽1次");
            Click("Button#3");
            // Button#3 needs five ten-draws and one is done, so 5 - 1 = 4 are missing.
            Shown("Content: 还差4次十连抽才能领取");
            Click("OK");
            Click("Button#2");
            Shown("text: 血钻 x 100");
            Assert.True(Logged("/new 7309 1") && WaitFor(() => Count("/new 7308") == 2));
            Click("sureBtn");
            Click("Button");
            // The plain Button leads to the recruit screen.
            Assert.True(WaitFor(() => Open("RecruitView(Clone)")));
        }

        [Fact]
        public void MoneyTreeShakesRollsTheGoldAndUpdatesEverySixSeconds()
        {
            Start();
            ClickWhenShown("MoneyTreeButton");
            Shown("TipsLabel: 已连续摇钱2天，今日还剩3次机会");
            Assert.True(Shows("Message1: 恭喜小明摇到了12000金币") && Shows("NeedLabel: 需要20血钻"));
            Click("PlayButton");
            Assert.True(WaitFor(() => Logged("/new 8251")));
            var tree = MoneyTreeCtrl.ctrl;
            Assert.True(tree.playing);
            // The rolling animation can outlast the default limit, hence 40 seconds.
            Assert.True(WaitFor(() => !tree.playing, 40));
            // Each digit texture's uvRect.y sets the shown digit as round(-10 * y) - 50; a y of
            // -5.1 gives 51 - 50 = 1.
            var digits = tree.GetComponentsInChildren<UITexture>().Select(t => Mathf.RoundToInt(-10 * t.uvRect.y) - 50);
            // The rolled gold reads 1, 2, 3, 4, 5 left to right.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, digits.ToArray());
            int updates = Count("/new 8250 2");
            // Two more 8250 updates within 13 seconds fit one update every six seconds.
            Assert.True(WaitFor(() => Count("/new 8250 2") >= updates + 2, 13));
        }

        [Fact]
        public void MoneyTreePlaysAgainWhenTheUpdateBringsNewChances()
        {
            // The first 8250 reply leaves 0 chances; the next update brings 3, which must bring
            // PlayButton back within 10 seconds.
            server.Push(8250, "[8250, 3000, 20, 0, 2, []]");
            Start();
            ClickWhenShown("MoneyTreeButton");
            Shown("TipsLabel: 已连续摇钱2天，今日还剩0次机会");
            Assert.False(Open("PlayButton"));
            Assert.True(WaitFor(() => Shows("今日还剩3次机会"), 10));
            Assert.True(Open("PlayButton"));
        }

        [Fact]
        public void MallBuysSeveralThroughTheConfirmAndShowsItemInfo()
        {
            Menu("ShangChengButton");
            Shown("nameLabel: 大药水");
            // timeLabel_2 starts at 02:00:00 and must tick down to 01:59:5x.
            Assert.True(Shows("timeLabel_2: 02:00:00") && WaitFor(() => Shows("timeLabel_2: 01:59:5")));
            Click("buyBtn_1");
            // The buy confirm shows a maximum of 5; RightButton raises the count to 2.
            Shown("EndLabel: 5");
            Click("RightButton");
            Shown("CurrentLabel: 2");
            Click("OKButton");
            // Confirming sends 6001 with 2,2, requests the goods (6000) again and closes the
            // confirm.
            Assert.True(WaitFor(() => Logged("/new 6001 2,2") && Count("/new 6000") == 2 && !Open("SellConfirmView(Clone)")));
            Click("viewBtn_2");
            Shown("descText: 限时特惠，打开获得随机道具");
            Click("okBtn");
            Assert.True(WaitFor(() => !Open("ItemInfoPanelView(Clone)")));
        }

        [Fact]
        public void MallRowsFollowTheGoodsAfterEachBuy()
        {
            // Queues three 6000 replies of 2, 4 and 3 goods named 货1 to 货n, so the list grows and
            // then shrinks between buys.
            foreach (int n in new[] { 2, 4, 3 })
                server.Push(6000, "[6000, [" + string.Join(",", Enumerable.Range(1, n).Select(i => "[" + i + ", 0, \"货" + i + "\", \"1001\", 0, 10, 0, false, -1, 0, 0, \"\"]")) + "]]");
            Menu("ShangChengButton");
            Shown("nameLabel: 货2");
            Click("buyBtn_1");
            Click("OKButton");
            Shown("nameLabel: 货4");
            Click("buyBtn_3");
            // These goods allow up to 99 per buy.
            Shown("EndLabel: 99");
            Click("OKButton");
            // After buying good 4 once, the third reply has three goods, so row MallItemView_3
            // must be gone.
            Assert.True(WaitFor(() => Logged("/new 6001 4,1") && !Shows("nameLabel: 货4") && !Open("MallItemView_3")));
        }

        [Fact]
        public void ChamberOfCommerceCompletesReceivesAndRefreshesAfterItsCost()
        {
            Menu("ShangHuiButton");
            // The red 1 of 3 marks a resource still short, and completeBtn_2 stays hidden.
            Shown("resource1NeedLabel: [FF0000]1[-]/3");
            Assert.True(Shows("orderNumLabel: 订单 3") && !Open("completeBtn_2"));
            Click("completeBtn_0");
            // Every successful action requests 7500 again, so its count rises from 2 to 3 to 4.
            Assert.True(WaitFor(() => Logged("/new 7501 1") && Count("/new 7500") == 2));
            Click("receiveBtn");
            Assert.True(WaitFor(() => Logged("/new 7502") && Count("/new 7500") == 3));
            Click("refreshBtn");
            Shown("ContentLabel: 花费20血钻刷新订单？");
            Click("CancelButton");
            // Cancelling the 20-diamond refresh sends no 7503.
            Assert.False(Logged("/new 7503"));
            Click("refreshBtn");
            Click("OKButton");
            Assert.True(WaitFor(() => Logged("/new 7503") && Count("/new 7500") == 4));
        }

        [Fact]
        public void TheBoardOpensOnlyWithEntries()
        {
            Hub("BoardButton");
            Assert.True(WaitFor(() => Logged("/new 7400 true")));
            Wait(2);
            // With the recorded 7400 reply the board stays closed; the pushed reply with one entry
            // opens it.
            Assert.False(Open("BoardView(Clone)"));
            server.Push(7400, "[7400, [[\"五一活动期间充值双倍返利\", \"活动公告\"]]]");
            Click("BoardButton");
            Shown("TitleLabel: 活动公告");
            Click("OkButton");
            Assert.True(WaitFor(() => !Open("BoardView(Clone)")));
        }

        [Fact]
        public void ResourceInfoListsOresAndCurrenciesAndCloses()
        {
            Start();
            Click("InfoBtn");
            Shown("NameLabel: 天梯币");
            // Ores and currencies appear together, including the shitou row with 12 and an unnamed
            // ？？？ row.
            Assert.True(Shows("NameLabel: shitou\n  NumLabel: 12") && Shows("NameLabel: ？？？") && Shows("NameLabel: 雷管"));
            Click("BorderSprite");
            // Clicking the border closes the view, and the main screen's InfoBtn shows again.
            Assert.True(WaitFor(() => !Open("ResourceInfoView(Clone)") && Shows("InfoBtn,")));
        }
    }
}
