/*
 * Drives the running game with clicks, presses, drags and swipes to check team editing, hero lists
 * and detail, awakening, recruiting, the temple, fusion and reincarnation, food and dismissing.
 * Each test is checked three ways: by what the screen shows, by the request lines logged against
 * the server, and by the controllers' models. Every test logs in first, either directly or through
 * TeamEdit, and then reaches its window through a main-screen button or the Menu helper. A reply
 * queued with server.Push before a click shapes the answer to the next matching request. WaitFor
 * covers windows and replies that arrive over later frames.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Heroes and team: team edit, hero lists, member detail, awakening, recruiting, temple, fusion and reincarnation, food, dismissing.
    public class HeroesTests : GameRun
    {
        // 4000.json: heroes 1-3 in the team (sites 0-2), 4-6 in reserve; PlayerInfo allows 5 in the team.
        const string Heartbeat = "[1111, [[1, 10], [2, {0}], [3, 5], [4, 1000], [5, 50], [6, 3]], 1200, 3, 5, 1, 1, 1, true, false, 0, false, false, [false], 0, false, null, null, false, false, 0, false]";

        /// <summary>
        /// Opens the menu, switches to a tab only when one is given, presses the button and waits a
        /// second for the window; callers pass null for buttons they reach without a tab, such as
        /// YiLanButton.
        /// </summary>
        void Menu(string tab, string button)
        {
            Click("caidanBtn");
            if (tab != null) Click(tab);
            Click(button);
            Wait(1);
        }

        /// <summary>
        /// Reads the hero ids straight from the team-edit model in list order, so the team editor
        /// must already be open; with the seeded data this starts as {1, 2, 3}.
        /// </summary>
        static int[] Team()
        {
            return DuiWuEditCtrl.ctrl.model.shangZhenList.Select(h => h.iId).ToArray();
        }

        /// <summary>
        /// Fails the test at once if the editor never appears, so later steps can rely on
        /// DuiWuEditCtrl.ctrl being set.
        /// </summary>
        void TeamEdit()
        {
            LogIn();
            Click("duiwubianjiBtn");
            Assert.True(WaitFor(() => Open("DuiWuEditView(Clone)")));
        }

        [Fact]
        public void TeamEditMovesHeroesDownAndUpAndSortsThemByDrag()
        {
            TeamEdit();
            Assert.True(Shows("XGLabel: 120") && Shows("WZLabel: 10") && Shows("Item24"));
            Assert.Equal(new[] { 1, 2, 3 }, Team());
            // roleCtrls[5] is the sixth slot, the first one past the five allowed.
            Assert.True(DuiWuEditCtrl.ctrl.model.roleCtrls[5].transform.Find("LockSprite").gameObject.activeSelf, "slots past the 5 allowed are locked");

            // Item1 is hero 2's slot; its detail offers the down button, and after the request the
            // team keeps heroes 1 and 3 in their order.
            Click("Item1");
            Assert.True(WaitFor(() => Shows("NameLabel: 李逍遥")));
            Assert.Equal("xiazhen", Player.Program.FindActive("OrangeButton").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
            Click("OrangeButton");
            Assert.True(WaitFor(() => !Open("MemberDetailView(Clone)")) && Logged("/new 10004 M(4001) [2,1,-1]"));
            Assert.Equal(new[] { 1, 3 }, Team());

            // With two heroes up, Item2 is an empty slot, so it opens the reserve list; the second
            // up button there brings hero 4 up, and the test waits for the list to close before
            // reading the team.
            Click("Item2");
            Assert.True(WaitFor(() => Shows("OrangeButton: 上阵")));
            Click("OrangeButton#2");
            Assert.True(WaitFor(() => Open("DuiWuEditView(Clone)") && !Open("TeamListEditView(Clone)")) && Logged("/new 10003 M(4001) [-1,-1,4]"));
            Assert.Equal(new[] { 1, 3, 4 }, Team());

            // Holding for 0.8 s rather than clicking is what switches to sorting; the up button
            // stays disabled until sorting ends.
            Player.Program.Press("Item0", 0.8f);
            Assert.True(Shows("SortButton") && Shows("UpButton(disabled)") && !Open("MemberDetailView(Clone)"), "a long press starts sorting, not the detail");
            Assert.True(DuiWuEditCtrl.ctrl.model.roleCtrls.Take(3).All(r => r.GetComponent<IOSWiggle>().isWiggling));
            // Dragging the first slot 200 units right over 0.6 s moves hero 1 to site 2, the third
            // place; confirming with SortButton sends the order 3,4,1 and stops every wiggle.
            Player.Program.Drag("Item0", 200, 0, 0.6f);
            Wait(1);
            Assert.Equal(2, DuiWuEditCtrl.ctrl.model.shangZhenList.First(h => h.iId == 1).iSite);
            Click("SortButton");
            Assert.True(WaitFor(() => Logged("/new 4002 3,4,1")) && Shows("UpButton") && !Shows("UpButton(disabled)"));
            Assert.DoesNotContain(DuiWuEditCtrl.ctrl.model.roleCtrls, r => r.GetComponent<IOSWiggle>().isWiggling);
        }

        [Fact]
        public void AFullTeamTakesNoMoreAndTheLastHeroCannotGoDown()
        {
            TeamEdit();
            // Three heroes are up out of five allowed, so the first two up buttons in the reserve
            // list both succeed, making two 10003 requests.
            Click("UpButton");
            Click("OrangeButton#1");
            Click("OrangeButton#2");
            Assert.True(WaitFor(() => Count("/new 10003") == 2) && Shows("OrangeButton: 已上阵"));
            // A third up would exceed the limit: a message box appears and the 10003 count stays
            // at two, so nothing is sent.
            Click("OrangeButton#3");
            Assert.True(Shows("Content: 上阵人数已达上限"));
            Assert.Equal(2, Count("/new 10003"));
            Click("OK");
            Click("BackButton");
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Team());

            // Four downs from five heroes leave hero 5 alone; the fifth down only shows a message,
            // and the 10004 count stays at four.
            Click("DownButton");
            for (int i = 1; i <= 4; i++) Click("OrangeButton#" + i);
            Assert.True(WaitFor(() => Count("/new 10004") == 4));
            Click("OrangeButton#5");
            Assert.True(Shows("Content: 队伍中至少要有一名英雄"));
            Assert.Equal(4, Count("/new 10004"));
            Assert.Equal(new[] { 5 }, Team());
        }

        [Fact]
        public void SiteEditPutsTheChosenHeroInTheSelectedSlot()
        {
            TeamEdit();
            // Slot 1, holding hero 2, is selected before the replace message is sent straight to
            // the controller. Choosing from the list puts hero 4 in the middle place, giving {1,
            // 4, 3}, and sends hero 2 to reserve with site -1.
            Click("Item1");
            Click("MaskSprite");
            DuiWuEditCtrl.ctrl.SendMessage("OnReplaceButtonClick");
            Assert.True(WaitFor(() => Open("TeamListEditView(Clone)")));
            Click("OrangeButton#2");
            Assert.True(WaitFor(() => !Open("TeamListEditView(Clone)")) && Logged("/new 4001 [2,1,4]"));
            Assert.Equal(new[] { 1, 4, 3 }, Team());
            Assert.Contains(DuiWuEditCtrl.ctrl.model.beiZhanList, h => h.iId == 2 && h.iSite == -1);
        }

        [Fact]
        public void TeamStatsFollowTheServerAfterAHeroGoesUp()
        {
            TeamEdit();
            // The 4012 reply is queued before the hero goes up, so the stats shown after going
            // back are that reply's 200, 90, 50 and 20.
            server.Push(4012, "[4012, 200, 90, 50, 20]");
            Click("UpButton");
            Click("OrangeButton#1");
            Assert.True(WaitFor(() => Logged("/new 4012")));
            Click("BackButton");
            Assert.True(WaitFor(() => Shows("XGLabel: 200") && Shows("FYLabel: 90") && Shows("SBLabel: 50") && Shows("WZLabel: 20")));
        }

        [Fact]
        public void ListsOpenedOverTheMembersListAnswerOnlyTheirOwnRows()
        {
            // Buttons in lists opened over the members list must act only on their own rows.
            // Neither the up button in the edit list nor a row button in the second list may open
            // the awakening confirmation.
            LogIn();
            Menu(null, "YiLanButton");
            Click("EditButton");
            Click("UpButton");
            Click("OrangeButton#1");
            Assert.True(WaitFor(() => Logged("/new 10003")));
            Assert.False(Open("MemberAwakeConfirmView(Clone)"));
            Click("BackButton");
            Click("Button");
            Click("OrangeButton#1");
            Assert.False(Open("MemberAwakeConfirmView(Clone)"));
        }

        [Fact]
        public void MemberDetailShowsItsOrangeButtonByTheWindowItCameFrom()
        {
            LogIn();
            Menu(null, "YiLanButton");
            // The same detail view is reached three ways: from a members-list portrait, from a
            // friend broadcast and from a sign-in broadcast; only the first leaves the orange
            // button active.
            Click("RoleSprite#2");
            Assert.True(WaitFor(() => Shows("JiNengTitleLabel: 御剑术") && Shows("HeZuoJiTitleLabel: 万剑诀") && Shows("RoleDescLabel: 蜀山派弟子，剑术过人。")));
            // From the members-list detail, the orange button leads on to awakening, with hero 2
            // in the request.
            Click("OrangeButton#7");
            Assert.True(WaitFor(() => Open("MemberAwakeConfirmView(Clone)")) && Logged("/new 10009 M(1002,4100) [],[2]"));
            Click("CancelButton");
            Click("MaskSprite");

            // Messenger broadcasts open the window without clicks; the friend's id 5 and name
            // reach request 4004 unchanged.
            Messenger.Broadcast<int, string>(NotifyTypes.OpenFriendMemberDetailWindow, 5, "friend1");
            Assert.True(WaitFor(() => Open("MemberDetailView(Clone)")) && Logged("/new 4004 5,\"friend1\""));
            Assert.False(Player.Program.FindActive("MemberDetailView(Clone)").transform.Find("MemberDetail/OrangeButton").gameObject.activeSelf);
            Click("MaskSprite");

            Messenger.Broadcast<int>(NotifyTypes.OpenSignInRoleWindow, 30);
            Assert.True(WaitFor(() => Shows("NameLabel: 拜月教主")) && Logged("/new 10015 M(4301) [30]"));
            Assert.False(Player.Program.FindActive("MemberDetailView(Clone)").transform.Find("MemberDetail/OrangeButton").gameObject.activeSelf);
        }

        [Fact]
        public void AwakeningFromTheMenuListRaisesTheHeroWhenItMeetsTheNeeds()
        {
            LogIn();
            Menu("ChengZhangButton", "JueXingButton");
            Assert.True(Shows("NameLabel: 林月如") && Logged("/new 100008 M(4000)"));
            // The queued reply raises the needed level to 50, so both need labels turn red and OK
            // is disabled. The next open gets the normal answer, where white labels mean the needs
            // are met.
            server.Push(10009, "[10009, " + "[\"tester\", [[4, 10]], 1200, 3, 5, 1, 1, 1, 1, 100, \"10001\", 1, 0, 0]" + ", [50, 500, 0]]");
            Click("OrangeButton#4");
            Assert.True(WaitFor(() => Shows("LevelLabel: [FF0000]50[-]") && Shows("GoldCoinLabel: [FF0000]500[-]") && Shows("OKButton(disabled)")));
            Click("CancelButton");

            Click("OrangeButton#4");
            Assert.True(WaitFor(() => Shows("LevelLabel: [FFFFFF]5[-]") && Shows("GoldCoinLabel: [FFFFFF]500[-]")));
            Click("OKButton");
            // Confirming closes the dialog, and the hero row then shows the raised level 11 and
            // power 650.
            Assert.True(WaitFor(() => !Open("MemberAwakeConfirmView(Clone)")) && Logged("/new 10010 M(4101,1002) [4],[]"));
            Assert.True(Shows("HuoBanDengJiLabel: 11") && Shows("HuoBanZhanLiLabel: 650"));
        }

        [Fact]
        public void RecruitingDrawsOneOrTenHeroesAndCountsDownTheFreeDraw()
        {
            LogIn();
            Click("zhaomuBtn");
            Assert.True(WaitFor(() => Shows("CostLabel: 100金币/次") && Shows("CostLabel: 免费抽取一次") && Shows("CostLabel: 900钻石十连抽")));
            // Either label is accepted because the countdown may tick once before the screen is
            // read; after three seconds it reads 09:57 or 09:56.
            Assert.True(Shows("TimeLabel: 09:59后免费") || Shows("TimeLabel: 10:00后免费"));
            Wait(3);
            Assert.True(Shows("TimeLabel: 09:57后免费") || Shows("TimeLabel: 09:56后免费"));

            // A single draw shows the drawn hero; ReChooseButton repeats the same request and must
            // reuse the one detail window rather than stack a second.
            Click("RecruitButton(Clone)");
            Assert.True(WaitFor(() => Shows("NameLabel: 景天") && Shows("PericLabel: 100金币/次")) && Logged("/new 4201 1"));
            Click("ReChooseButton");
            Assert.True(WaitFor(() => Count("/new 4201 1") == 2));
            Assert.Single(Global.It.WindowMgr.Get<MemberDetailXCtrl>());
            Click("BackButton#2");
            Assert.True(WaitFor(() => !Open("MemberDetailXView(Clone)")));

            // A refusal reply shows its message and opens no hero. It must also clear
            // RecruitModel.isRequesting, or the next click would never be sent.
            server.Push(4201, "[887, \"金币不足\", 4201]");
            Click("RecruitButton(Clone)");
            Assert.True(WaitFor(() => Shows("金币不足")) && !Open("MemberDetailXView(Clone)"));
            Assert.False(RecruitModel.isRequesting, "a refused draw lets the next one go");
            // An empty hero list is the other failure shape; it shows the retry message and also
            // clears the flag.
            server.Push(4201, "[4201, []]");
            Click("RecruitButton(Clone)");
            Assert.True(WaitFor(() => Shows("抽取失败，请重试！")) && !Open("MemberDetailXView(Clone)"));
            Assert.False(RecruitModel.isRequesting, "an empty draw lets the next one go");

            // The fourth recruit button draws ten; clicking the row named 3 opens that hero's
            // detail without the orange button.
            Click("RecruitButton(Clone)#4");
            Assert.True(WaitFor(() => Open("TenMemberView(Clone)") && Shows("PericLabel: 900钻石十连抽")) && Logged("/new 12777 M(4201)"));
            Click("3");
            Assert.True(WaitFor(() => Shows("NameLabel: 李逍遥")) && Logged("/new 4004 22"));
            Assert.False(Player.Program.FindActive("MemberDetailView(Clone)").transform.Find("MemberDetail/OrangeButton").gameObject.activeSelf);
            Click("MaskSprite");
            // Drawing ten again reuses the same TenMemberCtrl and leaves isRequesting cleared.
            Click("ReChooseButton");
            Assert.True(WaitFor(() => Count("/new 12777") == 2));
            Assert.Single(Global.It.WindowMgr.Get<TenMemberCtrl>());
            Assert.False(RecruitModel.isRequesting);
        }

        [Fact]
        public void AClosedRecruitWindowStaysClosedWhenTheFreeDrawComes()
        {
            // The edited 4200 reply makes the free-draw countdown start at one or two seconds, as
            // the label check shows. After the window is closed and three seconds pass, the
            // countdown has run out. The window must still stay closed, and 4200 must not be asked
            // again.
            server.Push(4200, Reply("4200.json").Replace("600000", "2000"));
            LogIn();
            Click("zhaomuBtn");
            Assert.True(WaitFor(() => Shows("TimeLabel: 00:01后免费") || Shows("TimeLabel: 00:02后免费")));
            Click("BackButton");
            Wait(3);
            Assert.False(Open("RecruitView(Clone)"));
            Assert.Equal(1, Count("/new 4200"));
        }

        [Fact]
        public void TempleRecruitsAHeroOncePerTempleAndRefreshesWhenItsTimeEnds()
        {
            LogIn();
            // The queued 4300 reply supplies the rows whose costs 300 and 200, and the fragment
            // total 500, appear on entry; the first two rows both belong to temple 1.
            server.Push(4300, "[4300, [[1, [30, \"10105\", 5, 300]], [1, [31, \"10013\", 4, 200]], [3, [34, \"10606\", 3, 100]]], 2, 500, 3, true, true, false]");
            Menu("ChengZhenButton", "ShenDianButton");
            Assert.True(Shows("FragmentLabel: 500") && Shows("Label: 300") && Shows("Label: 200"));
            // Within five seconds the countdown ends, the client asks 4300 again and refreshes the
            // open window in place, so only one TempleCtrl exists.
            Assert.True(WaitFor(() => Count("/new 4300") == 2 && Shows("TimeLabel: 59："), 5), "the countdown's end asks again and refreshes the open temple");
            Assert.Single(Global.It.WindowMgr.Get<TempleCtrl>());

            // Recruiting hero 30 from temple 1 sends 4302 with the same pair as the detail
            // request. The second row is also in temple 1, so its button is then disabled.
            Click("RoleBGSprite#1");
            Assert.True(WaitFor(() => Shows("NameLabel: 拜月教主")) && Logged("/new 4301 30,1"));
            Click("OrangeButton");
            Assert.True(Shows("ContentLabel: 确定花费300英雄碎片招募拜月教主吗？"));
            Click("OKButton");
            Assert.True(WaitFor(() => !Open("MemberDetailView(Clone)")) && Logged("/new 4302 30,1"));
            Click("RoleBGSprite#2");
            Assert.True(WaitFor(() => Shows("OrangeButton(disabled)")), "the legend temple has recruited");
        }

        [Fact]
        public void FusionAndReincarnationPickTwoHeroesAndPayTheirCost()
        {
            LogIn();
            Menu("ChengZhangButton", "RongHeButton");
            // Starting before choosing a main hero only shows a prompt and sends nothing.
            Click("startBtn");
            Assert.True(Shows("Content: 请先选择突破主体"));
            Click("OK");
            // Each selector logs its own candidate request; after heroes 4 and 5 are chosen the
            // cost shows green.
            Click("selectBtn1");
            Assert.True(WaitFor(() => Shows("TitleLabel: 选择突破主体")) && Logged("/new 4030 0"));
            Click("OrangeButton#1");
            Assert.True(WaitFor(() => Shows("Label: 突破后战力提升120") && Shows("NameLabel: 林月如")));
            Click("selectBtn2");
            Click("OrangeButton#2");
            Assert.True(WaitFor(() => Shows("costLabel: [00FF00]800[-]")) && Logged("/new 4030 4") && Logged("/new 4032 5"));
            Click("startBtn");
            Click("OKButton");
            // Fusion sends 4031 with heroes 4 and 5; afterwards power reads 370 and the cost
            // resets to 0, which may take up to six seconds.
            Assert.True(WaitFor(() => Logged("/new 4031 4,5") && Shows("HuoBanZhanLiLabel: 370") && Shows("costLabel: 0"), 6));
            Click("backBtn");

            // Reincarnation follows the same path with heroes 4 and 6; after 4020 the cost resets
            // and the second hero's name leaves the screen.
            Click("ZhuanShengButton");
            Click("selectBtn1");
            Assert.True(WaitFor(() => Shows("TitleLabel: 选择传承者")) && Logged("/new 4022"));
            Click("OrangeButton#1");
            Click("selectBtn2");
            Click("OrangeButton#3");
            Assert.True(WaitFor(() => Shows("NameLabel: 酒剑仙") && Shows("costLabel: [00FF00]600[-]")) && Logged("/new 4021 4,6"));
            Click("startBtn");
            Click("OKButton");
            Assert.True(WaitFor(() => Logged("/new 4020 4,6") && Shows("costLabel: 0") && !Shows("NameLabel: 酒剑仙")));
        }

        [Fact]
        public void TeamMembersListOpensFromTheMenuWithAwakeAndEdit()
        {
            LogIn();
            Menu(null, "YiLanButton");
            // With three of five allowed heroes up, the list shows 3/5.
            Assert.True(Logged("/new 4000") && Shows("NameLabel: 酒剑仙") && Shows("MemberLabel: 3/5"));
            // The second orange button, once confirmed, awakens hero 2.
            Click("OrangeButton#2");
            Click("OKButton");
            Assert.True(WaitFor(() => Shows("HuoBanDengJiLabel: 11")) && Logged("/new 10010 M(4101,1002) [2],[]"));
            Click("EditButton");
            Assert.True(WaitFor(() => Open("DuiWuEditView(Clone)")));
        }

        [Fact]
        public void FoodIsEatenButNoStapleWhenFull()
        {
            LogIn();
            Click("foodBtn");
            Assert.True(WaitFor(() => Shows("StapleNumberLabel: 7") && Shows("SnackNumberLabel: 3") && Shows("DescLabel: [FF9A00]馒头[-]:恢复3600饱食度")));
            Assert.True(WaitFor(() => Shows("HungryLabel: 97/100")), "hunger counts down each second");

            // The formatted heartbeat carries 21600 in its second pair for the next 1111 reply,
            // which supplies the hunger value the label shows after the snack.
            server.Push(1111, string.Format(Heartbeat, 21600));
            Click("Snack1");
            Click("EatButton");
            Assert.True(WaitFor(() => Shows("SnackNumberLabel: 2") && Shows("饱食度增加了") && Shows("HungryLabel: 21")) && Logged("/new 10011 M(5002) [2101,1]"));
            // With hunger full, a staple is refused on the client: the message shows, the staple
            // count stays 7 and only one 10011 has been sent.
            Click("Staple1");
            Click("EatButton");
            Assert.True(Shows("已经吃饱了，不能再吃主食") && Shows("StapleNumberLabel: 7"));
            Assert.Equal(1, Count("/new 10011"));
        }

        [Fact]
        public void DismissingOneHeroOrSeveralMarkedOnes()
        {
            LogIn();
            // The queued 610001 reply returns hero 3 with power 360, which the list shows once
            // that update arrives within ten seconds.
            server.Push(610001, "[610001, [[3, \"10003\", \"赵灵儿\", 5, 3, 7, 0, 5, 360, 1, 10, 0, 700, 2, \"女娲后人\", \"\", 0, 0, 0, 0, 0, 0, 0], []]]");
            Menu(null, "JieGuButton");
            Assert.True(Shows("NameLabel: 林月如") && Logged("/new 10001 M(4000)"));
            Assert.True(WaitFor(() => Logged("/new 610001") && Shows("HuoBanZhanLiLabel: 360"), 10), "team heroes gain exp while producing and level up");
            // Dismissing the first row sends 10006 for hero 4 and removes its name.
            Click("OrangeButton#1");
            Click("OKButton#1");
            Assert.True(WaitFor(() => !Shows("NameLabel: 林月如")) && Logged("/new 10006 M(4003) [4]"));

            Click("EditButton");
            // The batch model starts with reserve heroes 4, 5 and 6; confirming with nothing
            // marked only shows a prompt.
            Assert.True(WaitFor(() => Open("BatchFireView(Clone)")) && Logged("/new 10005 M(4000)"));
            var model = BatchFireCtrl.ctrl.model;
            Assert.Equal(new[] { 4, 5, 6 }, model.list.Select(h => h.iId));
            Click("OKButton");
            Assert.True(Shows("Content: 请选择要解雇的英雄"));
            Click("OK");
            // A click marks a hero, while a 0.6 s press opens its detail instead, so only hero 4
            // ends up marked.
            Click("Role(Clone)#1");
            Player.Program.Press("Role(Clone)#2", 0.6f);
            Assert.True(WaitFor(() => Shows("NameLabel: 李逍遥")) && Logged("/new 4004 5"));
            Assert.Equal(new[] { 4 }, model.listToBeRemoved.Select(h => h.iId));
            Click("MaskSprite");
            Click("OKButton");
            Assert.True(Shows("ContentLabel: 确定要解雇该英雄吗？"));
            // Confirming sends 4003 for hero 4, leaves two heroes in the list and empties the
            // marked list.
            Click("OKButton#2");
            Assert.True(WaitFor(() => Logged("/new 4003 4") && model.list.Count == 2 && model.listToBeRemoved.Count == 0));
        }

        [Fact]
        public void BatchFirePagesBySwipeAndSelectsAPageAtOnce()
        {
            LogIn();
            // Thirty heroes with ids 10 to 39 are queued as the 10005 reply, enough for one full
            // page of 25 and a second page of 5.
            var heroes = string.Join(", ", Enumerable.Range(10, 30).Select(i => "[" + i + ", \"10011\", \"侠客" + i + "\", 2, 1, 1, 0, 5, 100, 1, 10, 0, 100, -1, \"\", \"\", 0, 0, 0, 0, 0, 0, 0]"));
            server.Push(10005, "[10005, [[" + heroes + "]]]");
            Menu(null, "FireButton");
            Assert.True(WaitFor(() => Open("grid0") && Open("1")));
            var scroll = Player.Program.FindActive("ScrollPanel");
            Assert.Equal(25, scroll.transform.Find("grid0").childCount);

            Player.Program.Swipe("ScrollPanel", FingerGestures.SwipeDirection.Left);
            Assert.True(WaitFor(() => Open("grid1") && !Open("grid0"), 3));
            Assert.Equal(5, scroll.transform.Find("grid1").childCount);
            // AllButton marks only the page in view: on page two that is ids 35 to 39, 10 + 25 up
            // to 39. Swiping back to page one resets the button's label.
            Click("AllButton");
            Assert.Equal(Enumerable.Range(35, 5), BatchFireCtrl.ctrl.model.listToBeRemoved.Select(h => h.iId));
            Assert.True(Shows("Label: 取消全选"));
            Player.Program.Swipe("ScrollPanel", FingerGestures.SwipeDirection.Right);
            Assert.True(WaitFor(() => Open("grid0") && !Open("grid1") && Shows("Label: 全选"), 3));
        }
    }
}
