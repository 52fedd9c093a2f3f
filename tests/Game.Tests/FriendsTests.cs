/*
 * Drives the game's friends screens, mail, invitations and quiz through the running program, with
 * GameRun supplying the login, the clicks and the server. Each test logs in a new player and
 * clicks objects by name. It then checks two things: the screen text through Shows and Open, and
 * the server's request log through Logged and Count, whose lines read "/new <code> <arguments>".
 * Replies come from the server's reply files. A test that needs a different answer pushes a
 * changed reply before the action that requests it. Friends, Fight, ExitBattle and Compose hold
 * the steps that several tests share.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Friends (list, gifts, add, notices, settings), player info, the friend fight, mail, invitations and the quiz.
    public class FriendsTests : GameRun
    {
        // Game time runs ahead of the clock: give the server's replies room on a busy machine.
        static new bool WaitFor(System.Func<bool> done, float seconds = 30)
        {
            // Because this method is declared static new, calls inside this class get the
            // 30-second default. Helpers defined in GameRun keep calling GameRun.WaitFor with
            // their own limits.
            return GameRun.WaitFor(done, seconds);
        }

        static int Active(string name)
        {
            // Counts the numbered names name#1, name#2 and so on up to the first one not open. For
            // example, if Button2#1 through Button2#6 are open and #7 is not, the result is 6.
            int n = 0;
            while (Open(name + "#" + (n + 1))) n++;
            return n;
        }

        // From the main screen's friends button, on tab N.
        void Friends(int tab = 1)
        {
            LogIn();
            Click("haoyouBtn");
            // A friend count of 2 shows that the friends reply has arrived.
            Assert.True(WaitFor(() => Shows("FriendCountLabel: 2")));
            if (tab == 1) return;
            Click("Tab " + tab);
            // "[x]" marks the selected tab. The tab's content panel must also be open before the
            // test goes on.
            Assert.True(WaitFor(() => Shows("Tab " + tab + "[x]") && Open("Content " + tab)));
        }

        // The friend fight's reply with the attacker winning or not.
        static string Fight(bool win)
        {
            // The fight reply file is parsed as a JSON array, and the flag at index 3 of its
            // second element is set to win. The changed text is meant to be pushed before a fight
            // is requested.
            var fight = JArray.Parse(File.ReadAllText(Path.Combine(GameServer.Server.FindReplies(), "5203.json")));
            fight[1][3] = win;
            return fight.ToString();
        }

        static void ExitBattle()
        {
            // A battle runs for a while before its exit Button appears, hence the 90-second limit.
            Assert.True(WaitFor(() => Open("BattleView(Clone)") && Open("Button"), 90));
            Click("Button");
        }

        [Fact]
        public void MyFriendsListsWithCountsAndAGiftIsSent()
        {
            Friends();
            Assert.True(Shows("NameLabel: 逍遥子") && Shows("RankLabel: 大师") && Shows("JingJiLabel: r1r2") && Shows("NameLabel: 沙漠之狼"));
            Assert.True(Shows("OnLineCountLabel: 1") && Shows("SendGitCountLabel: 1/5") && Shows("GetGitCountLabel: 0/5"));
            Click("GiftButton");
            Assert.True(WaitFor(() => Shows("NameLabel: 小药水")));
            // The second entry in the gift list is sent; its number 2 appears at the end of the
            // logged request.
            Click("Button#2");
            // The sent count goes from 1/5 to 2/5, and the gift list closes.
            Assert.True(WaitFor(() => Shows("SendGitCountLabel: 2/5") && !Open("GiftListView(Clone)")));
            Assert.True(Logged("/new 5202 \"2001\",2"));
            // Afterwards only one friend's gift button remains active.
            Assert.Equal(1, Active("GiftButton"));
        }

        [Fact]
        public void PKButtonFightsTheFriendAndTheWinnerLeavesWords()
        {
            Friends();
            Click("DetailButton");
            Assert.True(WaitFor(() => Logged("/new 5203 \"2001\"")));
            ExitBattle();
            // The winner view offers two words options, 1 and −1, along with the reward.
            Assert.True(WaitFor(() => Shows("1: 承让了") && Shows("-1: 不留言") && Shows("DescLabel: 金币 x 100")));
            Click("1");
            // Choosing option 1 logs 5216 with the option and the friend id, and closes the winner
            // view.
            Assert.True(WaitFor(() => Logged("/new 5216 501,1,\"2001\"") && !Open("PKWinnerView(Clone)")));
            Assert.True(Shows("FriendCountLabel: 2"));
            Assert.Equal(1, Active("DetailButton"));
        }

        [Fact]
        public void ALostRevengeClosesThePKNoticeWithoutWinnersWords()
        {
            Friends(3);
            // The losing reply is pushed before the click, so the revenge fight comes back lost.
            server.Push(5203, Fight(false));
            Assert.Equal(6, Active("Button2"));
            Click("Button2#4");
            Assert.True(WaitFor(() => Logged("/new 5203 \"2002\",\"303\"")));
            ExitBattle();
            Assert.True(WaitFor(() => Shows("Tab 3[x]")));
            Assert.False(Open("PKWinnerView(Clone)"));
            // The notice is removed even though the fight was lost: six buttons become five, and
            // no 5216 request is sent.
            Assert.Equal(5, Active("Button2"));
            Assert.False(Logged("/new 5216"));
        }

        [Fact]
        public void AddTabRecommendsSearchesAndAsksToAdd()
        {
            Friends(2);
            Assert.True(Shows("TitleLabel: 推荐好友") && Shows("NameLabel: 剑心") && Shows("NameLabel: 灵儿"));
            Click("AddButton");
            // Asking to add a player logs 5206 with that player's id and disables the button.
            Assert.True(WaitFor(() => Logged("/new 5206 \"2101\"")) && Shows("AddButton(disabled)"));
            TypeInto("Search Input Field", "风清扬");
            Click("SearchButton");
            Assert.True(WaitFor(() => Shows("TitleLabel: 搜索结果") && Shows("NameLabel: 风清扬")));
            // A search result replaces the recommended list.
            Assert.True(Logged("/new 5205 \"风清扬\"") && !Shows("NameLabel: 剑心") && !Shows("没有找到"));
            Click("MoreButton");
            Assert.True(WaitFor(() => Shows("TitleLabel: 推荐好友") && Shows("NameLabel: 剑心")));
            // The 5212 request was sent only once, so MoreButton brings the recommendations back
            // without sending it again.
            Assert.Equal(1, Count("/new 5212"));
        }

        [Fact]
        public void SearchWithNothingTypedAsksForTextAndNoResultSaysSo()
        {
            Friends(2);
            Click("SearchButton");
            // An empty search is refused on the screen, and no 5205 request goes out.
            Assert.True(Shows("搜索内容不能为空") && !Logged("/new 5205"));
            // A null result makes the next search come back empty.
            server.Push(5205, "[5205, null]");
            TypeInto("Search Input Field", "无名氏");
            Click("SearchButton");
            Assert.True(WaitFor(() => Shows("NoResultLabel(Clone): 没有找到该玩家")));
            Assert.True(Shows("TitleLabel: 搜索结果") && Open("MoreButton") && !Open("AddButton"));
        }

        [Fact]
        public void NoticesAnswerFriendRequestsAndPKs()
        {
            Friends(3);
            Assert.True(Shows("MeesageLabel: 向你发起了切磋并获胜 对方：不服再来"));
            Click("Button1");
            // Button1 answers notice 301 with false, which leaves one Button1 active.
            Assert.True(WaitFor(() => Logged("/new 5210 301,false") && Active("Button1") == 1));
            Click("Button2");
            // The first Button2 answers notice 305 with true, which removes the last Button1.
            Assert.True(WaitFor(() => Logged("/new 5210 305,true") && Active("Button1") == 0));
            Click("Button2#4");
            Assert.True(WaitFor(() => Logged("/new 5211 306")));
            Assert.True(WaitFor(() => Active("Button2") == 3));
        }

        [Fact]
        public void NoticesReceiveAGiftReturnOneAndTakeTheGMGift()
        {
            Friends(3);
            // Receiving gift 302 leaves its notice in place (still 6 buttons), so that a gift can
            // be returned.
            Click("Button2#3");
            Assert.True(WaitFor(() => Logged("/new 5208 302") && Shows("获得小药水x1")));
            Assert.Equal(6, Active("Button2"));
            Click("Button2#3");
            // Clicking that notice again opens the gift list, which logs 5201.
            Assert.True(WaitFor(() => Shows("NameLabel: 小药水")) && Logged("/new 5201"));
            Click("Button");
            // Returning gift 1 logs 5213 with the notice id and closes the gift list.
            Assert.True(WaitFor(() => Logged("/new 5213 \"302\",1") && !Open("GiftListView(Clone)")));
            Assert.True(WaitFor(() => Active("Button2") == 5));
            Click("Button2#4");
            // The GM gift's notice, 304, also goes once it has been taken.
            Assert.True(WaitFor(() => Logged("/new 5208 304") && Active("Button2") == 4));
        }

        [Fact]
        public void SettingsFlipTheVerifySwitchAndDeleteAFriendAfterConfirming()
        {
            Friends(4);
            Assert.True(WaitFor(() => Logged("/new 5214")));
            // The state sprite's name shows the switch position; each click on AutoButton flips it
            // and logs 5215 with 2, then 1.
            var state = Player.Program.FindActive("StateSprite").GetComponent<UISprite>();
            Assert.Equal("text_guanbi", state.spriteName);
            Click("AutoButton");
            Assert.True(WaitFor(() => state.spriteName == "text_kaiqi") && Logged("/new 5215 2"));
            Click("AutoButton");
            Assert.True(WaitFor(() => state.spriteName == "text_guanbi") && Logged("/new 5215 1"));

            Click("DelButton");
            // The first DelButton opens the delete view, which loads the friend list.
            Assert.True(WaitFor(() => Shows("[DelFriendsView(Clone)]") && Shows("NameLabel: 沙漠之狼")));
            Assert.True(Logged("/new 10014 M(5200)"));
            // The second DelButton, inside the delete view, asks for confirmation before anything
            // is sent.
            Click("DelButton");
            Assert.True(Shows("确定要删除好友逍遥子吗？"));
            Click("OKButton");
            Assert.True(WaitFor(() => Logged("/new 5204 \"2001\"") && !Shows("NameLabel: 逍遥子")));
            // The remaining friend is still listed, but the deleted friend's r1r2 label has gone
            // with them.
            Assert.True(Shows("NameLabel: 沙漠之狼") && !Shows("JingJiLabel: r1r2"));
        }

        [Fact]
        public void PlayerInfoListsTheHeroesOnceAndOffersAddingOnlyToStrangers()
        {
            Friends();
            Click("RoleSprite");
            Assert.True(WaitFor(() => Shows("[OtherFriendView(Clone)]") && Shows("NameLabel: 林月如")));
            // For someone already a friend, the info view has no AddButton and no fight label.
            Assert.True(Logged("/new 10013 M(4000) [1,\"2001\"]") && !Open("AddButton") && !Shows("FightLabel"));
            // Each of the two heroes appears once, shown by one HuoBanZhanLiLabel per hero.
            Assert.Equal(2, Active("HuoBanZhanLiLabel"));
            Click("BackButton");
            Assert.True(WaitFor(() => Shows("FriendCountLabel: 2")));

            Click("Tab 2");
            Assert.True(WaitFor(() => Shows("NameLabel: 剑心")));
            Click("RoleSprite");
            // For a stranger, the view shows their fight value and offers AddButton.
            Assert.True(WaitFor(() => Shows("FightLabel: 玩家战力：1800") && Open("AddButton")));
            Assert.Equal(2, Active("HuoBanZhanLiLabel"));
            Click("AddButton");
            Assert.True(WaitFor(() => Logged("/new 5206 \"2101\"") && !Open("OtherFriendView(Clone)")));
        }

        [Fact]
        public void MailboxReadsRepliesAndDeletesSelectedAndReadMails()
        {
            Friends(3);
            Click("GetButton");
            Assert.True(WaitFor(() => Shows("titleLabel: 主题:好久不见") && Shows("nickNameLabel: 发件人:系统")));
            Click("block");
            // Opening the mail logs 5501 with its id, 11.
            Assert.True(WaitFor(() => Shows("textLabel: 最近在忙什么？一起去冒险吧！")) && Logged("/new 5501 11"));
            Click("replayBtn");
            // Replying prefixes the title and starts with empty text.
            Assert.True(Shows("windowTitleLabel: 写信") && Shows("mailTitleInput = \"回复:好久不见\"") && !Shows("textLabel"));
            Click("cancelBtn");
            Click("deleteBtn");
            Assert.True(WaitFor(() => Logged("/new 5503 11") && !Open("ReadWriteMailPanelView(Clone)") && Shows("邮件已删除")));

            Click("deleteAllBtn");
            Click("deleteSureBtn");
            // Deleting with nothing selected is refused on the screen.
            Assert.True(Shows("没有选中邮件"));
            Click("selectBox#2");
            Click("deleteSureBtn");
            Click("OKButton");
            // Selecting the second box and confirming deletes mail 12.
            Assert.True(WaitFor(() => Logged("/new 5503 12") && Shows("windowTitleLabel: 收信箱")));
            Click("deleteAllBtn");
            Click("deleteViewedBtn");
            Assert.True(Shows("确定删除所有已读邮件吗？"));
            Click("OKButton");
            // Deleting the read mails sends 5503 12 again, so the count becomes 2.
            Assert.True(WaitFor(() => Count("/new 5503 12") == 2));
        }

        void Compose()
        {
            Friends(3);
            Click("SendButton");
            Assert.True(WaitFor(() => Shows("windowTitleLabel: 写信")));
            Click("firendsBtn");
            Assert.True(WaitFor(() => Shows("[FriendChooseView(Clone)]") && Shows("NameLabel: 沙漠之狼")));
        }

        [Fact]
        public void ComposedMailGoesToTheFriendPickedInTheChooser()
        {
            Compose();
            Assert.True(Logged("/new 52001 M(5200)"));
            Click("Tab1");
            // Tab1 loads its own list with 8023.
            Assert.True(WaitFor(() => Shows("NameLabel: 盟主")) && Logged("/new 8023"));
            Click("Tab0");
            // Going back to Tab0 reuses the list loaded earlier; 52001 is still logged only once.
            Assert.True(Shows("NameLabel: 逍遥子") && Count("/new 52001") == 1);
            Click("Button");
            // Picking a friend fills the recipient field and closes the chooser.
            Assert.True(WaitFor(() => Shows("nickNameInput = \"逍遥子\"") && !Open("FriendChooseView(Clone)")));
            TypeInto("mailTitleInput", "你好");
            TypeInto("textInput", "明天一起冒险");
            Click("sendBtn");
            // The send request carries the title, the text and the friend id, in that order.
            Assert.True(WaitFor(() => Logged("/new 5502 \"你好\",\"明天一起冒险\",\"2001\"") && Shows("邮件发送成功")));
            Assert.True(WaitFor(() => !Open("ReadWriteMailPanelView(Clone)")));
        }

        [Fact]
        public void MailTitleOver30AndTextOver300AreRefused()
        {
            Compose();
            // Picks the first friend, so that only the length checks stand between the mail and
            // sending.
            Click("Button");
            TypeInto("mailTitleInput", new string('题', 31));
            TypeInto("textInput", "你好");
            Click("sendBtn");
            Assert.True(Shows("标题不能超过30个字"));
            TypeInto("mailTitleInput", new string('题', 30));
            TypeInto("textInput", new string('字', 301));
            Click("sendBtn");
            Assert.True(Shows("邮件内容不能超过300个字"));
            Assert.False(Logged("/new 5502"));
            TypeInto("textInput", new string('字', 300));
            Click("sendBtn");
            // A title of 30 and text of 300 are accepted, which sets the limits at 30 and 300
            // characters inclusive.
            Assert.True(WaitFor(() => Logged("/new 5502 \"" + new string('题', 30))));
        }

        [Fact]
        public void InvitationsTakeACodeShowMineListTheInvitedAndGiveRewards()
        {
            LogIn();
            Click("jingcaihuodongBtn");
            // The activity panel's button appears only after a server reply, hence ClickWhenShown.
            ClickWhenShown("InvitationButton");
            Assert.True(WaitFor(() => Shows("titleLabel: 邀请1位好友")) && Logged("/new 5620"));
            Click("inputCodelBtn");
            TypeInto("Input Field", "ABC123");
            Click("OKButton");
            // The accepted code is logged with 5621, and its input button is disabled afterwards.
            Assert.True(WaitFor(() => Shows("你已接受风清扬的邀请") && Shows("inputCodelBtn(disabled)")) && Logged("/new 5621 \"ABC123\""));
            Click("OK");
            Click("invitFirendBtn");
            Assert.True(Shows("contentLabel: 我的邀请码：XY8K2P"));
            Click("okButton");
            Assert.True(WaitFor(() => Shows("邀请码已复制") && !Open("CopyCodeView(Clone)")));
            Click("invitedFirendBtn");
            Assert.True(WaitFor(() => Shows("titleLabel: 昵称: 小虾米") && Shows("descLabel: 购买血钻: 50")));
            Click("block");
            Assert.True(WaitFor(() => !Open("InvitedFirendPanelView(Clone)")));
            Assert.Equal(1, Active("receivBtn"));
            Click("receivBtn");
            // Taking the reward logs 5622 1 and reloads the page, which makes 5620 appear twice.
            Assert.True(WaitFor(() => Logged("/new 5622 1") && Count("/new 5620") == 2 && Shows("奖励领取成功")));
        }

        [Fact]
        public void QuizAnswerGivesTheRewardThenAsksAgain()
        {
            LogIn();
            Click("jingcaihuodongBtn");
            ClickWhenShown("CaiMiButton");
            Assert.True(WaitFor(() => Shows("questionLabel: 游戏中哪位英雄是蜀山弟子？") && Shows("answer2Label: C: 李逍遥")));
            Assert.True(Shows("descLabel: 答对可获得20血钻") && !Open("rightmark2"));
            Click("answerBg2");
            // Choosing the third answer logs 8302 with index 2.
            Assert.True(WaitFor(() => Shows("text: 金币 × 100") && Shows("title: 恭喜答对！")) && Logged("/new 8302 2"));
            // The pushed reply is what okBtn's re-request receives: the question comes back
            // answered, with the notice text that is then checked.
            server.Push(8301, "[8301, true, \"20\", 2, \"明天再来\", \"游戏中哪位英雄是蜀山弟子？\", 1, [\"林月如\", \"赵灵儿\", \"李逍遥\", \"阿奴\"]]");
            Click("okBtn");
            Assert.True(WaitFor(() => Count("/new 8301") == 2 && Shows("noticeLabel: 明天再来")));
            // The mark sits on the answer chosen before.
            Assert.True(Open("rightmark2") && !Open("rightmark0"));
            Click("answerBg0");
            // A second answer sends nothing once the question has been answered.
            Assert.Equal(1, Count("/new 8302"));
        }

        [Fact]
        public void FriendsButtonOpensTheNoticesWhenAMailIsNew()
        {
            LogIn();
            var beat = JArray.Parse(File.ReadAllText(Path.Combine(GameServer.Server.FindReplies(), "1111.json")));
            // The heartbeat reply is changed at element 18 to true, which lights the friends
            // notice sprite.
            beat[18] = true;
            server.Push(1111, beat.ToString());
            Assert.True(WaitFor(() => Player.Program.FindActive("haoyouNoticeSprite") != null, 90));
            // The change is pushed again so that the next heartbeat keeps the sprite lit.
            server.Push(1111, beat.ToString());
            Click("haoyouBtn");
            // With a new mail waiting, the friends button opens straight onto the notices tab.
            Assert.True(WaitFor(() => Shows("Tab 3[x]") && Shows("NameLabel: 风清扬")));
            Assert.True(WaitFor(() => Open("DotSprite")));
            Assert.Equal(1, Count("/new 5207"));
            // The trailing space keeps "/new 52001" lines from matching. The friends list itself
            // is never requested.
            Assert.False(Logged("/new 5200 "));
        }
    }
}
