/*
 * Drives the login and registration screens end to end by tapping named widgets, typing into
 * inputs, and then checking what the screen shows and which requests reached the server.
 * LoginTests runs on a game already started. Each test registers or logs in its own user and
 * covers the register form, logout, the relogin alerts, the server list and the animated scenery.
 * LoginStartTests first seeds server replies and PlayerPrefs and then creates the Global object
 * itself, so it can watch the startup notice, the update checks and the saved login happen in
 * order. Each test queues its replies with server.Push before the action that asks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The login scene from the start, against the server stand-in; replies may take a while on a busy machine.
    public abstract class LoginRun : GameRun
    {
        /// <summary>
        /// The flag goes straight to the base class. LoginTests passes true, while LoginStartTests
        /// passes false and starts the game in its own StartGame helper.
        /// </summary>
        protected LoginRun(bool start) : base(start)
        {
        }

        /// <summary>
        /// Hides the inherited WaitFor, so calls in these classes that give no timeout get 30
        /// seconds. A call with its own timeout, such as the 35 seconds in ReloginAlert, passes
        /// through unchanged.
        /// </summary>
        protected static new bool WaitFor(Func<bool> done, float seconds = 30)
        {
            // The call is qualified with the base type, so it reaches the hidden method and not
            // this one again.
            return GameRun.WaitFor(done, seconds);
        }
    }

    public class LoginTests : LoginRun
    {
        public LoginTests() : base(true)
        {
        }

        /// <summary>
        /// Fills the register form with the fixed password "123456", which later checks on
        /// PlayerPrefs "password" expect. It returns only once PlayButton shows, meaning the
        /// account is logged in.
        /// </summary>
        void Register(string name)
        {
            ClickWhenShown("RegisterOrLoginButton");
            TypeInto("RegisterUserInput", name);
            TypeInto("RegisterPasswordInput", "123456");
            TypeInto("RegisterPasswordAgainInput", "123456");
            Click("AgreeCheckBox");
            Click("RegisterButton");
            Assert.True(WaitFor(() => Shows("PlayButton")));
        }

        void ReloginAlert(int tag)
        {
            // Message 1111 carries the alert array, and its last element picks what follows. Tag 1
            // leads to an automatic login again, as AKnownPlayerBack checks. Tag 3 drops the saved
            // password and shows the buttons, as TheLogoutAlert checks.
            server.Push(1111, "[886, \"请重新登录\", 0, " + tag + "]");
            Assert.True(WaitFor(() => Shows("Content: 请重新登录"), 35));
            ClickWhenShown("OK");
            // After OK, the test requires both a fresh LoginView clone and the scene manager back
            // on "login", so a dialog that only closed is not enough.
            Assert.True(WaitFor(() => Shows("[LoginView(Clone)]") && SceneManagerController.GetInstance().CurrentScene == "login"));
        }

        [Fact]
        public void NewPlayerRegistersCreatesTheRoleInTheStoryAndEntersTheGame()
        {
            LogIn("hero1");
            // The expected order is the registration request, then /new 1000 for role "100001",
            // then /new 1001 creating the role with the user name in both name fields.
            Assert.True(Logged("userregister.pf usercode=hero1"));
            Assert.True(Logged("/new 1000 \"100001\",1"));
            Assert.True(Logged("/new 1001 \"100001\",1,\"hero1\",\"hero1\",1"));
            // Leaving for the game clears the static LoginViewCtrl reference and destroys the
            // login scenery.
            Assert.Null(LoginViewCtrl.loginViewCtrl);
            Assert.Null(GameObject.Find("LoginScenery"));
        }

        [Fact]
        public void TheStoryPlayedThroughAsksTheNameMidwayAndEndsInTheGame()
        {
            Register("hero2");
            ClickWhenShown("PlayButton");
            ClickWhenShown("startBtn");
            Click("10002");
            Assert.True(Shows("[ConfirmChosedRolePanelView(Clone)]"));
            Click("sureBtn");
            // Each pass advances any open dialog by clicking "bg" or else waits half a second. The
            // 200-pass cap ends the loop even if the name input never appears, and the assert that
            // follows then fails.
            for (int i = 0; i < 200 && Player.Program.FindActive("nameInput") == null; i++)
            {
                if (Player.Program.FindActive("dialogBg") != null) Click("bg");
                else Wait(0.5f);
            }
            Assert.True(Shows("nameInput"));
            TypeInto("nameInput", "阿明");
            Click("sureBtn");
            Assert.True(WaitFor(() => Shows("dialogLabel: 勇者阿明，我们等你很久了！")));
            // The typed name replaces the user name in the first name field, and the second number
            // is 2 here against 1 in the hero1 test.
            Assert.True(Logged("/new 1001 \"100001\",2,\"阿明\",\"hero2\",1"));
            for (int i = 0; i < 200 && SceneManagerController.GetInstance().CurrentScene != "Adventure"; i++)
            {
                if (Player.Program.FindActive("dialogBg") != null) Click("bg");
                else Wait(0.5f);
            }
            Assert.Equal("Adventure", SceneManagerController.GetInstance().CurrentScene);
        }

        [Fact]
        public void RegisterNeedsTheAgreementAValidNameAndTheSamePasswordTwice()
        {
            ClickWhenShown("RegisterOrLoginButton");
            // Before the agreement box is ticked, the register button is disabled.
            Assert.True(Shows("RegisterButton(disabled)"));
            Click("AgreeCheckBox");
            // "ab" is two characters, one short of the three the shown message asks for. The later
            // "abc" passes that check.
            TypeInto("RegisterUserInput", "ab");
            TypeInto("RegisterPasswordInput", "123456");
            TypeInto("RegisterPasswordAgainInput", "123456");
            Click("RegisterButton");
            Assert.True(Shows("账号长度为3到16个字符"));
            TypeInto("RegisterUserInput", "abc");
            TypeInto("RegisterPasswordAgainInput", "654321");
            Click("RegisterButton");
            Assert.True(Shows("两次输入的密码不一致"));
            // Neither rejected attempt sent a registration request, so validation happens on the
            // client.
            Assert.False(Logged("userregister.pf"));
            TypeInto("RegisterPasswordAgainInput", "123456");
            Click("RegisterButton");
            Assert.True(WaitFor(() => Shows("UsernameLabel: 账户: abc") && Shows("PlayButton")));
            // A successful registration stores the user code in PlayerPrefs under "usercode".
            Assert.Equal("abc", PlayerPrefs.GetString("usercode"));
        }

        [Fact]
        public void TheAgreementOpensInTheBoardAndClosesBackToTheForm()
        {
            ClickWhenShown("RegisterOrLoginButton");
            Click("AgreeLabel");
            Assert.True(Shows("BoardLabel: 用户协议：注册即表示您同意"));
            Click("BoardButton");
            Assert.False(Shows("BoardLabel"));
            Assert.True(Shows("RegisterUserInput"));
            // Tapping the mask closes the whole form, and no login request has been made by this
            // point.
            Click("Mask");
            Assert.False(Shows("RegisterUserInput"));
            Assert.True(Shows("RegisterOrLoginButton"));
            Assert.False(Logged("userlogin.pf"));
        }

        [Fact]
        public void LogOutThenALoginRefusedShowsTheServerMessageAndTheRightOneSavesThePassword()
        {
            Register("hero3");
            ClickWhenShown("LogoutButton");
            // Logging out clears the saved password, while the user name is kept, since the login
            // input is prefilled with "hero3" below.
            Assert.Equal("", PlayerPrefs.GetString("password"));
            Assert.False(Shows("UsernameLabel"));
            Click("RegisterOrLoginButton");
            Assert.True(Shows("LoginUserInput = \"hero3\""));
            TypeInto("LoginPasswordInput", "wrong1");
            Click("LoginButton");
            // A refused login leaves the login form usable, which the LoginButton check confirms.
            Assert.True(WaitFor(() => Shows("账号或密码错误")));
            Assert.True(Shows("LoginButton"));
            TypeInto("LoginPasswordInput", "123456");
            Click("LoginButton");
            Assert.True(WaitFor(() => Shows("UsernameLabel: 账户: hero3") && Shows("PlayButton")));
            // Only after a successful login is the password saved again.
            Assert.Equal("123456", PlayerPrefs.GetString("password"));
        }

        [Fact]
        public void ServerListPicksAnOpenServerAndClosedOnesAreRefused()
        {
            // Three servers at the same address with statuses -1, 0 and 5. The test expects
            // servers 1 and 2 to be refused and server 3 to be playable.
            server.Push("serverlist.pf", "{\"gzip\": false, \"data\": ["
                + "{\"serverId\": 1, \"Gameid\": 1, \"servername\": \"一区\", \"serveraddress\": \"" + server.Address + "\", \"status\": -1, \"time\": \"\"},"
                + "{\"serverId\": 2, \"Gameid\": 1, \"servername\": \"二区\", \"serveraddress\": \"" + server.Address + "\", \"status\": 0, \"time\": \"\"},"
                + "{\"serverId\": 3, \"Gameid\": 1, \"servername\": \"三区\", \"serveraddress\": \"" + server.Address + "\", \"status\": 5, \"time\": \"\"}]}");
            Register("hero4");
            // The first server in the list is selected by default, and pressing Play on it gives
            // the maintenance message.
            Assert.True(Shows("ServerLabel: 一区"));
            ClickWhenShown("PlayButton");
            Assert.True(Shows("服务器维护中"));
            Click("ChooseButton");
            Assert.True(Shows("ServerLabel: 三区") && Shows("TypeLabel: 新服") && Shows("TypeLabel: 维护中"));
            Click("1");
            Click("2");
            // Selecting server 1 or 2 keeps the play button hidden, and only server 3 brings it
            // back.
            Assert.False(Shows("PlayButton"));
            Click("3");
            Assert.True(Shows("ServerLabel: 三区") && Shows("PlayButton"));
            Click("PlayButton");
            // The role request carries the chosen server id 3 and never id 1.
            Assert.True(WaitFor(() => Logged("/new 1000 \"100001\",3")));
            Assert.False(Logged("/new 1000 \"100001\",1"));
            // The C# literal is backslash-quote, so the saved "ServerList" holds the JSON with its
            // quotes escaped, as when JSON text is itself stored inside a JSON string.
            Assert.Contains("\\\"serverId\\\":3", PlayerPrefs.GetString("ServerList"));
        }

        [Fact]
        public void AKnownPlayerBackFromTheReloginAlertGetsTheInlineNoticeInTheGame()
        {
            LogIn("hero5");
            // Tag 1 brings the known player back through userlogin.pf without the register form.
            ReloginAlert(1);
            Assert.True(WaitFor(() => Logged("userlogin.pf usercode=hero5") && Shows("PlayButton")));
            // The notice reply is queued before entering, so it is ready when the game asks for
            // it.
            server.Push(1003, "[1003, [\"新服公告\", \"欢迎回来\"]]");
            ClickWhenShown("PlayButton");
            Assert.True(WaitFor(() => Shows("TitleLabel: 新服公告") && Shows("ContentLabel: 欢迎回来")));
            Assert.Equal("Adventure", SceneManagerController.GetInstance().CurrentScene);
            // The game sends /new 7400 false after entering, and the story's startBtn never
            // appears, because this player already has a role.
            Assert.True(WaitFor(() => Logged("/new 7400 false")));
            Assert.False(Shows("startBtn"));
            Click("OkButton");
            Assert.False(Shows("[InlineNoticePanelView(Clone)]"));
        }

        [Fact]
        public void TheMenuLogoutGoesBackToTheLoginSceneWhichLogsInAgainWithTheRecentServer()
        {
            LogIn("hero6");
            ClickWhenShown("caidanBtn");
            ClickWhenShown("SheZhiButton");
            Click("LoginoutButton");
            Assert.True(WaitFor(() => Shows("UsernameLabel: 账户: hero6") && Shows("PlayButton")));
            Assert.Equal("login", SceneManagerController.GetInstance().CurrentScene);
            Assert.NotNull(GameObject.Find("LoginScenery"));
            ClickWhenShown("ChooseButton");
            // LatelyGrid lists exactly one recent server, the one just played.
            Assert.Single(LoginViewCtrl.loginViewCtrl.ServerListContainer.LatelyGrid.GetChildList());
            Assert.True(LoginViewCtrl.loginViewCtrl.ServerListContainer.LatelyWidget.gameObject.activeSelf);
        }

        [Fact]
        public void TheLogoutAlertForgetsThePasswordAndShowsTheButtons()
        {
            LogIn("hero7");
            ReloginAlert(3);
            Assert.True(WaitFor(() => Shows("RegisterOrLoginButton")));
            // Tag 3 clears the saved password and sends no login request.
            Assert.Equal("", PlayerPrefs.GetString("password"));
            Assert.False(Logged("userlogin.pf"));
        }

        [Fact]
        public void TheLoginSceneRolesWalkAcrossAndNewOnesComeWhileTheStarsBlink()
        {
            var scene = GameObject.Find("LoginScenery").GetComponent<LoginSceneCtrl>();
            // ToDictionary throws on a repeated key, so the test also requires distinct role ids
            // among the roles shown at first.
            var first = scene.RolesContainer.GetComponentsInChildren<LoginRole>().ToDictionary(r => r.roleId, r => r.transform.localPosition.x);
            var star = LoginViewCtrl.loginViewCtrl.GetComponentInChildren<Star>().GetComponent<UI2DSprite>();
            float alpha = star.alpha;
            Assert.InRange(first.Count, 3, 4);
            Wait(1);
            // One second is enough for the star sprite's alpha to change, and for every role
            // present then to have moved along x.
            Assert.NotEqual(alpha, star.alpha);
            Assert.All(scene.RolesContainer.GetComponentsInChildren<LoginRole>(), r => Assert.NotEqual(first[r.roleId], r.transform.localPosition.x));
            // After 60 seconds the set of roles must hold at least one new id, and the displayed
            // roles must match the controller's currentRoles list once both are sorted.
            Wait(60);
            var now = scene.RolesContainer.GetComponentsInChildren<LoginRole>();
            Assert.InRange(now.Length, 1, 5);
            Assert.Contains(now, r => !first.ContainsKey(r.roleId));
            Assert.Equal(now.Select(r => r.roleId).OrderBy(id => id), scene.currentRoles.OrderBy(id => id));
        }
    }

    // Starts that depend on what the server or the device hold before the game starts.
    public class LoginStartTests : LoginRun
    {
        public LoginStartTests() : base(false)
        {
        }

        void StartGame()
        {
            // With a false start flag, creating a GameObject with the Global component is what
            // boots the game. The one-second wait lets it begin.
            new GameObject("Global").AddComponent<Global>();
            Wait(1);
        }

        void Notice()
        {
            // The announcement reply, when queued, makes the notice board appear before anything
            // else at startup.
            server.Push("announcementlist.pf", "{\"data\": [{\"Id\": 1, \"gameid\": 1, \"Name\": \"公告\", \"Content\": \"停服维护公告\"}]}");
        }

        void SavedLogin(string name, string password)
        {
            // The account is registered directly over HTTP, always with "123456", and Wait blocks
            // until the post completes. Only the saved password varies, so passing "changed"
            // produces a refused saved login.
            using (var http = new HttpClient())
                http.PostAsync(server.Address + "/userregister.pf", new FormUrlEncodedContent(new Dictionary<string, string> { { "usercode", name }, { "password", "123456" } })).Wait();
            PlayerPrefs.SetString("usercode", name);
            PlayerPrefs.SetString("password", password);
        }

        [Fact]
        public void AForcedUpdateAlertsAfterTheNoticeAndOpensTheAddress()
        {
            // A version reply with forceflag true.
            server.Push("gameclient.pf", "{\"gameid\": 1, \"version\": \"2\", \"forceflag\": true, \"address\": \"http://update.example/game\"}");
            Notice();
            StartGame();
            Assert.True(WaitFor(() => Shows("BoardLabel: 停服维护公告")));
            ClickWhenShown("BoardButton");
            // The update alert appears only after the notice board is closed, and the register
            // button stays hidden while the alert is up.
            Assert.True(WaitFor(() => Shows("Content: 发现新版本")));
            Assert.False(Shows("RegisterOrLoginButton"));
            ClickWhenShown("OK");
            // The test expects OK on the forced update to set quitRequested.
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void AnOptionalUpdateAsksAndTheNoticeGoesOnToTheSavedLogin()
        {
            server.Push("gameclient.pf", "{\"gameid\": 1, \"version\": \"2\", \"forceflag\": false, \"address\": \"http://update.example/game\"}");
            Notice();
            SavedLogin("saved1", "123456");
            StartGame();
            Assert.True(WaitFor(() => Shows("BoardLabel: 停服维护公告")));
            // While the notice is up, the saved login has not been sent yet.
            Assert.False(Logged("userlogin.pf"));
            ClickWhenShown("Mask");
            // After the mask closes the notice, the optional update prompt and the logged-in
            // PlayButton both appear. Cancel leaves quitRequested unset and keeps the saved user.
            Assert.True(WaitFor(() => Shows("ContentLabel: 发现新版本") && Shows("PlayButton")));
            ClickWhenShown("CancelButton");
            Assert.False(Application.quitRequested);
            Assert.True(Shows("UsernameLabel: 账户: saved1"));
        }

        [Fact]
        public void TheSavedLoginLogsInOnStart()
        {
            SavedLogin("saved2", "123456");
            StartGame();
            // With no notice queued, the saved credentials log in straight away. The server label
            // is expected to read 127.0.0.1.
            Assert.True(WaitFor(() => Shows("UsernameLabel: 账户: saved2") && Shows("ServerLabel: 127.0.0.1")));
            Assert.True(Logged("userlogin.pf usercode=saved2"));
            Assert.False(Shows("RegisterOrLoginButton"));
        }

        [Fact]
        public void ASavedLoginRefusedAfterTheNoticeShowsTheMessageAndTheButtons()
        {
            Notice();
            SavedLogin("saved3", "changed");
            StartGame();
            ClickWhenShown("BoardButton");
            Assert.True(WaitFor(() => Shows("账号或密码错误") && Shows("RegisterOrLoginButton")));
            Assert.False(Shows("PlayButton"));
            // Once the board is closed, no mask is open to tap.
            Assert.False(Open("Mask"), "the closed board leaves no mask to tap");
        }

        [Fact]
        public void ReviewModeOffersTheGuestLogin()
        {
            // A version reply holding only successFlag true is the case in which the guest button
            // is expected.
            server.Push("gameclient.pf", "{\"successFlag\": true}");
            StartGame();
            ClickWhenShown("GuideButton");
            Assert.True(WaitFor(() => Shows("UsernameLabel: 账户: guest1") && Shows("PlayButton")));
            // The guest login sends uid=-1 and ends with "123456" saved as the password.
            Assert.True(Logged("anonymouslogin.pf uid=-1"));
            Assert.Equal("123456", PlayerPrefs.GetString("password"));
        }
    }
}
