/*
 * Runs the family screens reached from the main screen's family button, for a newcomer without a
 * family and for a member who is the chief. Each test queues server answers with server.Push
 * before the click that triggers them, then follows windows through Tap, which clicks and waits
 * for a text and for the window's slide. Requests are checked by counting entries in the shared
 * requests list, either immediately or with a wait for at least a given number. Together the tests
 * cover joining, creating, members and seats, events, the battle tower and boss, worship, the
 * store and technology donations.
 */
using System.Linq;
using System.Reflection;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The family screens from the main screen's family button (8000 answers as a member, 8000.nofamily.json as a newcomer).
    public class FamilyTests : GameRun
    {
        int Sent(string request)
        {
            // A space is appended to both the recorded request and the pattern, so only whole
            // arguments match. "8030" matches "/new 8030" and "/new 8030 14", but not "/new
            // 80301".
            lock (requests) return requests.Count(r => (r + " ").StartsWith("/new " + request + " "));
        }

        void Tap(string name, string shows)
        {
            // Fails with the expected text and the whole screen text if the text does not appear
            // within five seconds.
            Click(name);
            Assert.True(WaitFor(() => Shows(shows), 5), "after " + name + " no \"" + shows + "\" in\n" + ScreenText());
            Wait(0.5f); // the window's slide ends
        }

        void AwaitSent(string request, int times = 1, float seconds = 5)
        {
            // At least, not exactly, so refreshes that repeat a request do not fail the count.
            Assert.True(WaitFor(() => Sent(request) >= times, seconds), "not sent: " + request + " x" + times);
        }

        void OpenFamily()
        {
            LogIn();
            Tap("familyBtn", "FamilyMainPanelCtrl");
        }

        [Fact]
        public void NewcomerAppliesToJoinAFamilyFromTheList()
        {
            // Two no-family answers are queued, one for each 8000 request this flow makes.
            server.Push(8000, Reply("8000.nofamily.json"));
            server.Push(8000, Reply("8000.nofamily.json"));
            LogIn();
            Tap("familyBtn", "nameLabel: 凤族 LV2");
            Assert.True(Shows("statusLabel: 已满") && Shows("statusLabel: [FF0000]已申请[-]"));
            Click("block#2");
            // Clicking this row must not open the apply panel, while the first row does open it
            // below.
            Assert.False(Shows("ApplyJoinFamilyPanelCtrl"));
            Tap("block", "msgLabel: 欢迎加入龙族");
            Tap("joinBtn", "申请已提交");
            AwaitSent("8002 \"7001\"");
            Assert.True(WaitFor(() => !Shows("ApplyJoinFamilyPanelCtrl")));
        }

        [Fact]
        public void NewcomerSearchesThenCreatesAFamilyAndSeesItsMainPanel()
        {
            server.Push(8000, Reply("8000.nofamily.json"));
            LogIn();
            Tap("familyBtn", "ApplyFamilyPanelCtrl");
            Tap("searchBtn", "SearchFamilyPanelCtrl");
            TypeInto("nameInput", "凤凰");
            Tap("searchBtn", "nameLabel: 凤凰 LV3");
            Tap("createBtn", "确定花费200血钻创建家族吗？");
            Tap("OKButton", "请输入家族名称");
            TypeInto("Input Field", "新家族");
            Tap("OKButton", "FamilyMainPanelCtrl");
            Assert.Equal(1, Sent("8004 \"新家族\""));
            Assert.False(Shows("ApplyFamilyPanelCtrl"));
        }

        [Fact]
        public void MainPanelShowsTheFamilyItsToolsAndTheSeatsDescription()
        {
            OpenFamily();
            Assert.True(Shows("windowTitleLabel: 龙族") && Shows("scoreLabel: 家族活跃度: 1200") && Shows("msgLabel: 欢迎加入龙族"));
            Assert.True(Shows("bgBtnValeLabel: 演武场(2/10)") && Shows("bgBtnValeLabel: 膜拜有赏") && Shows("bgBtnValeLabel: 家族商店") && Shows("bgBtnValeLabel: 家族科技"));
            Tap("descBtn", "副族长：协助族长审批入族申请，最多2名。");
            Tap("backBtn", "FamilyMainPanelCtrl");
            Assert.False(Shows("FamilySeatsDescPanelCtrl"));
        }

        [Fact]
        public void LockedToolTileShowsItsMessage()
        {
            OpenFamily();
            var tile = Player.Program.FindActive("FamilyMainPanelItem_2").GetComponent<FamilyMainToolItemHandler>();
            // The tile keeps its model in a private field named "model", which is read by
            // reflection. If that field is renamed, GetField returns null and this line throws.
            var model = (FamilyMainToolItemModel)typeof(FamilyMainToolItemHandler).GetField("model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tile);
            model.Opened = false;
            tile.RefreshView();
            // The store tile is the third bgBtn, so once it is locked no 8030 store request may go
            // out.
            Tap("bgBtn#3", "该功能暂未开放，敬请期待");
            Assert.Equal(0, Sent("8030"));
        }

        [Fact]
        public void MembersAddAFriendFireAMemberAndLeave()
        {
            OpenFamily();
            Tap("infoBtn", "nameLabel: tester (族长)");
            Assert.True(Shows("memberNumLabel: 人数: 3 / 30") && Shows("myActiveLabel: 今日活跃: 60 / 100") && Shows("manageBtn"));
            Tap("addFirendBtn", "FamilyAddFirendPanelCtrl");
            Click("toolBtn");
            AwaitSent("5206 \"103\"");
            // Adding a friend also fetches the member list again.
            AwaitSent("8006", 2);
            Click("backBtn");
            Tap("manageBtn", "nameLabel: 沙漠之狼 (副族长)");
            Tap("toolBtn", "真的要开除“沙漠之狼”？");
            // Queued before the confirmation, so the refreshed list no longer contains the fired
            // member while the count still reads 3 of 30.
            server.Push(8008, "[8008, [[\"103\", \"北风\", \"成员\", 120], [\"104\", \"南山\", \"成员\", 80]], 3, 30]");
            Click("OKButton");
            AwaitSent("8012 \"102\"");
            Assert.True(WaitFor(() => Shows("memberNumLabel: 人数: 3 / 30") && !Shows("沙漠之狼")));
            Click("backBtn");
            Tap("leaveBtn", "确定要退出家族吗？");
            // Once the player has left, 8000 answers with no family, so the apply panel replaces
            // the family screens.
            server.Push(8000, Reply("8000.nofamily.json"));
            Tap("OKButton", "ApplyFamilyPanelCtrl");
            Assert.Equal(1, Sent("8007"));
            Assert.False(Shows("FamilyMembersPanelCtrl") || Shows("FamilyMainPanelCtrl"));
        }

        [Fact]
        public void NoticeOver40CharactersIsRefusedWithoutPosting()
        {
            OpenFamily();
            Tap("infoBtn", "FamilyMembersPanelCtrl");
            Tap("manageBtn", "FamilyMembersManagePanelCtrl");
            Tap("setMsgBtn", "msgInput = \"欢迎加入龙族\"");
            // Forty-one characters go past the limit, while the forty below are accepted, so the
            // limit of 40 is inclusive.
            TypeInto("msgInput", new string('长', 41));
            Tap("OKButton", "家族公告字数不能超过40个");
            Assert.Equal(0, Sent("8009"));
            TypeInto("msgInput", new string('短', 40));
            Click("OKButton");
            AwaitSent("8009 \"" + new string('短', 40) + "\"");
            Assert.True(WaitFor(() => !Shows("EditFamilyMsgPanelCtrl")));
            // A saved notice makes the family main data be fetched again.
            AwaitSent("8000", 2);
        }

        [Fact]
        public void AtMostTwoViceLeadersAndTheCountShowsTheRealNumber()
        {
            OpenFamily();
            Tap("infoBtn", "FamilyMembersPanelCtrl");
            Tap("manageBtn", "FamilyMembersManagePanelCtrl");
            Tap("setSeatBtn", "memberNumLabel: 副族长: 1 / 2");
            Click("toolBtn2");
            // The second vice-leader toggle fills both seats, and a third is then refused without
            // changing the buttons.
            Assert.True(Shows("buttons: toolBtn1, toolBtn1, toolBtn2,") && Shows("memberNumLabel: 副族长: 2 / 2"));
            Tap("toolBtn2", "副族长最多只能任命2名");
            Assert.True(Shows("buttons: toolBtn1, toolBtn1, toolBtn2,"));
            Tap("sureBtn", "确定任命沙漠之狼、北风为副族长吗？");
            Click("OKButton");
            // The confirmation sends both chosen member ids together, then the seat list is
            // fetched again.
            AwaitSent("8011 \"102\",\"103\"");
            AwaitSent("8010", 2);
        }

        [Fact]
        public void ChiefSeesEventsAndApplicationsAndDenyRemovesTheRow()
        {
            OpenFamily();
            Tap("eventBtn", "Msg: 北风加入了家族");
            Tap("Tab1", "NameLabel: 西风");
            Assert.False(Shows("Msg: 北风加入了家族"));
            // Denying the second application sends that applicant's id and removes only that row.
            Click("DenyButton#2");
            AwaitSent("8016 \"202\"");
            Assert.True(WaitFor(() => !Shows("NameLabel: 西风")) && Shows("NameLabel: 东篱"));
        }

        [Fact]
        public void PermitRemovesTheApplicationRow()
        {
            OpenFamily();
            Tap("eventBtn", "FamilyEventCtrl");
            Tap("Tab1", "NameLabel: 东篱");
            Click("PermitButton");
            AwaitSent("8015 \"201\"");
            Assert.True(WaitFor(() => !Shows("NameLabel: 东篱")) && Shows("NameLabel: 西风"));
        }

        [Fact]
        public void MembersSeeOnlyTheEventsWithoutTabs()
        {
            // This pushed main answer gives the player a plain member's standing, so the events
            // window opens without the application tab and never asks for the 8014 list.
            server.Push(8000, "[8001, \"7001\", \"欢迎\", 1200, \"龙族\", 1, 2, 10]");
            OpenFamily();
            Tap("eventBtn", "Msg: 北风加入了家族");
            Assert.Null(Player.Program.FindActive("Tab1"));
            Assert.Equal(0, Sent("8014"));
        }

        [Fact]
        public void BattleTowerShowsFloorsRuleReportAndOpensAPrizeBox()
        {
            OpenFamily();
            Tap("bgBtn", "NameLabel: 魔化巨熊");
            Assert.True(Shows("ProgressLabel: 进度：3/4") && Shows("TimeLabel: 挑战剩余时间：59:5") && Shows("NameLabel: 已被沙漠之狼击杀") && Shows("ChallengeLabel: [00FF00]今日未挑战[-]"));
            Tap("RuleButton", "TitleLabel: 演武场规则");
            Assert.True(Shows("Label: 战场规则："));
            Tap("BackButton", "FamilyBattleFieldCtrl");
            Tap("ResultButton", "HurtLabel: 造成伤害：3000（75%）");
            Assert.True(Shows("PlayerNameLabel: 北风\n  HurtLabel: 未参与战斗") && Shows("ProgressLabel: 进度：3/4"));
            Click("BackButton");
            // Opening the third prize box shows its reward and switches the box sprite to the
            // opened image.
            Tap("Box#3", "text: 金币 x 500");
            AwaitSent("8105 1");
            Assert.Equal("zhanlipinbaoxiang4", Player.Program.FindActive("Box#3").GetComponent<UISprite>().spriteName);
        }

        [Fact]
        public void TowerAsksAgainWhenItsTimerEnds()
        {
            // A timer of 2000 instead of 3600000 makes the tower's countdown end within the
            // eight-second wait.
            server.Push(8101, Reply("8101.json").Replace("3600000", "2000"));
            OpenFamily();
            Tap("bgBtn", "TimeLabel: 挑战剩余时间：00:0");
            AwaitSent("8101", 2, 8);
        }

        [Fact]
        public void AClosedTowerStaysClosedWhenItsTimerEnds()
        {
            server.Push(8101, Reply("8101.json").Replace("3600000", "2000"));
            OpenFamily();
            Tap("bgBtn", "TimeLabel: 挑战剩余时间：00:0");
            Tap("BackButton", "FamilyMainPanelCtrl");
            // The tower is closed before its 2000 timer ends, so after the wait no second 8101 may
            // be sent and the window must stay shut.
            Wait(3);
            Assert.Equal(1, Sent("8101"));
            Assert.False(Shows("FamilyBattleFieldCtrl"));
        }

        [Fact]
        public void BossFightReplaysAndReturnsToTheTower()
        {
            OpenFamily();
            Tap("bgBtn", "FamilyBattleFieldCtrl");
            Tap("Role", "TitleLabel: No.3 BOSS");
            AwaitSent("8102 \"303\"");
            Assert.True(Shows("NameLabel: 魔化巨熊\n  PowerLabel: 4500") && Shows("buttons: FamilyMonsterPartner(Clone), FamilyMonsterPartner(Clone), Button"));
            Tap("Button", "] BattleCtrl");
            // The exit "Button" appears only when the replay ends, and the boss window must be
            // gone by then.
            Assert.True(WaitFor(() => Player.Program.FindActive("Button") != null && !Shows("FamilyMonsterCtrl"), 60), ScreenText());
            Click("Button");
            AwaitSent("8101", 2);
            Assert.True(WaitFor(() => Shows("FamilyBattleFieldCtrl") && !Shows("FamilyMonsterCtrl") && !Shows("] BattleCtrl")));
        }

        [Fact]
        public void BossWindowRedrawsWhenItsDataIsRefreshed()
        {
            OpenFamily();
            Tap("bgBtn", "FamilyBattleFieldCtrl");
            Tap("Role", "NameLabel: 魔化巨熊");
            // The new boss answer renames the boss, raises its power and appends a third partner
            // entry.
            server.Push(8102, Reply("8102.json").Replace("魔化巨熊", "狂暴巨熊").Replace("4500", "5100").Replace("]]]", "], [13, \"10012\", \"熊王\", 4, 1, 30, 1, 5, 2500, 2, 10, 0, 500, 3, \"\"]]]"));
            // Re-broadcasting the open event with the window already up must redraw it from the
            // fresh data.
            Messenger.Broadcast(NotifyTypes.OpenFamilyMonsterWindow);
            Assert.True(WaitFor(() => Shows("NameLabel: 狂暴巨熊\n  PowerLabel: 5100")), ScreenText());
            Assert.True(WaitFor(() => Shows("FamilyMonsterPartner(Clone), FamilyMonsterPartner(Clone), FamilyMonsterPartner(Clone), Button")));
        }

        [Fact]
        public void WorshipCollectsGoldAndWorshipsAMember()
        {
            OpenFamily();
            Tap("bgBtn#2", "NameLabel: 天下第一(族长)");
            Assert.True(Shows("GoldLabel: 350") && Shows("TimesLabel: 剩余次数：2") && Shows("buttons: Button, Button, GetPrizeButton"));
            Click("GetPrizeButton");
            AwaitSent("8022");
            // Collecting the prize empties the gold shown.
            Assert.True(WaitFor(() => Shows("GoldLabel: 0")));
            Tap("Button", "CostLabel: 消耗1000金币");
            Assert.True(Shows("CostLabel: 免费") && Shows("GetLabel: 获得经验120"));
            Click("WorshipTypeItem(Clone)#2");
            // Picking the second worship type sends the target member's id with that type, then
            // the worship data is fetched again.
            AwaitSent("8020 \"101\",2");
            AwaitSent("8018", 2);
            Assert.True(WaitFor(() => !Shows("WorshipTypeCtrl") && Shows("WorshipCtrl")));
        }

        [Fact]
        public void StoreRefreshesAfterConfirmAndBuys()
        {
            OpenFamily();
            Tap("bgBtn#3", "NameLabel: 大药水");
            Assert.True(Shows("NameLabel: 小药水\n  DescLabel: 恢复少量体力\n  NumberLabel: 0\n  CostLabel: 100"));
            Assert.True(Shows("yuanCostLabel: 300\n  zheCostLabel: 240") && Shows("SilverLabel: 800") && Shows("TimeLabel: 下次刷新：21点"));
            Tap("RefreshButton", "确定消耗20血钻刷新商店吗？");
            Click("OKButton");
            AwaitSent("8031 14");
            // The paid refresh posts 8031 and fetches the store again. A buy afterwards triggers a
            // third fetch.
            AwaitSent("8030 14", 2);
            Click("Button");
            AwaitSent("8032 1");
            AwaitSent("8030 14", 3);
        }

        [Fact]
        public void StoreAutoRefreshRestartsAfterEachRefresh()
        {
            var quick = Reply("8030.json").Replace("7200000", "2000");
            // Three short-timer answers are queued, so each refresh restarts the timer and the
            // third fetch must come within ten seconds.
            for (int i = 0; i < 3; i++) server.Push(8030, quick);
            OpenFamily();
            Tap("bgBtn#3", "FamilyStoreCtrl");
            AwaitSent("8030 14", 3, 10);
        }

        [Fact]
        public void TechnologyDonatesLeftRightAndToItsMaster()
        {
            OpenFamily();
            Tap("bgBtn#4", "Label: 防御强化 Lv2");
            // Clicking the second label selects the next technology level.
            Tap("Label#2", "Label: 防御强化 Lv3");
            Assert.True(Shows("ConLabel: 升级要求：家族等级3") && Shows("DonateTimesLabel: 今日捐赠（0/3）") && Shows("DonateTimesLabel: 今日捐赠（1/5）"));
            Click("DonateButton");
            // Donating sends the technology id with the donation choice, then the technology data
            // is fetched again.
            AwaitSent("8042 2,3");
            AwaitSent("8041 2", 2);
            Click("DonateButton#2");
            AwaitSent("8042 2,1");
            Tap("LibButton", "DonateGainLabel: 强化石 X 1");
            AwaitSent("8043 2");
            Click("DonateButton");
            AwaitSent("8044 2,2");
            // Donating from the library sends 8044 and then asks for the library data again.
            AwaitSent("8043 2", 2);
        }

        [Fact]
        public void UnionRankItemShowsTheFamilyBrief()
        {
            LogIn();
            Click("caidanBtn");
            Click("ChengZhenButton");
            Tap("PaiHangBangButton", "RankCtrl");
            Tap("Tab2", "NameLabel: 狼族");
            // The "\\n" in the C# literal is a backslash followed by n, so the brief is expected
            // to contain those two characters rather than line breaks.
            Tap("ActivityLabel#2", "家族：狼族\\n排名：2\\n族长：沙漠之狼\\n人数：25\\n公告：每天签到");
            Click("Mask");
            Assert.True(WaitFor(() => !Shows("FamilyBriefCtrl")));
        }
    }
}
