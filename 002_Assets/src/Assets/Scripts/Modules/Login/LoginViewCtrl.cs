/*
 * Drives the login screen, from start-up checks to a logged-in account ready to pick a server.
 * Start resets the login flags, then GetVersionInfo posts to the center host. Its reply leads to
 * GetBoardInfo, and OnBoardEcho either shows the first announcement or calls AutoLogin. AutoLogin
 * either logs in with values stored in PlayerPrefs through PostLogin, or broadcasts a
 * channel-specific SDK login message. Those SDK results come back through OnAuthorizeComplete,
 * OnAnySDKComplete or OnOtherLoginSuccess. Every successful path stores loginId and usercode in
 * PlayerModel and swaps the button menu for the server container, and the static loginViewCtrl
 * lets other scripts reach the live instance until Close clears it.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LoginViewCtrl : MonoBehaviour
{
    public ButtonsContainer buttonsContainer;
    public Game.ServerContainer serverContainer;
    public ServerListContainer ServerListContainer;
    public BoardContainer boardContainer;

    public LoginModel model;
    /// <summary>
    /// Set in Start and cleared by the static Close; RegisterContainer reads it in its own Start.
    /// </summary>
    public static LoginViewCtrl loginViewCtrl;

    public UIButton logoutButton;
    public UILabel usernmameLabel;

    public UIWidget mask;

    public UILabel versionLabel, AppVersionLabel;
    public LoginAndRegisterCtrl LoginAndRegisterCtrl;

    [HideInInspector]
    public LoginSceneCtrl loginSceneCtrl;

    void Start()
    {
        NetWork.EnableNetWork();

        // ServerContainer.Play clears the tile cache when serverChanged or userCodeChanged is set,
        // so both flags start false on every visit to this screen.
        PlayerModel.instance.LoginFlag = false;
        PlayerModel.instance.userCodeChanged = false;
        PlayerModel.instance.serverChanged = false;


        Global.It.WindowMgr.CloseAllWindow();
        AudioManager.PlayBackgroundMusic("appbk");

        loginViewCtrl = this;

        // Needs a scene object named LoginScenery with a LoginSceneCtrl component; CloseWindow
        // closes it together with this view.
        loginSceneCtrl = GameObject.Find("LoginScenery").GetComponent<LoginSceneCtrl>();

        AppVersionLabel.text = Localization.Get("banben") + ": " + Global.AppVersion;
        versionLabel.text = Localization.Get("ziyuanbanben") + ": " + Global.Version;

        InitAnchor();

        model = Singleton<LoginModel>.It;

        // The login id stays empty until a login response fills it in; the version request that
        // follows starts the chain that ends in AutoLogin.
        PlayerModel.instance.sLoginId = string.Empty;
        //获取版本号
        GetVersionInfo();

        // PlayAudio runs after 2 s and schedules PlayWelcome 1.6 s later, so the optional voice
        // line starts about 3.6 s after Start.
        Invoke("PlayAudio", 2f);
    }

    void InitAnchor()
    {
        var panel = GetComponent<UIPanel>();
        // Zero offsets on all four sides stretch this panel to the full bounds of the shared UI
        // parent.
        panel.SetAnchor(Global.It.UIParentTransform.gameObject, 0, 0, 0, 0);
    }

    /// <summary>
    /// Oauth验证通过后
    /// </summary>
    public void OnAuthorizeComplete(string openId, string nickName, string expirationDate, AccountType accountType)
    {
        // Only the account type and openId are used; the nickname and expiration date are dropped.
        ThirdPartLogin(accountType, openId);
    }

    /// <summary>
    /// The JSON variant forwards the SDK's own parameters unchanged; only Vivo maps to an endpoint
    /// here, and the other cases leave url empty.
    /// </summary>
    public void OnAuthorizeComplete(JObject param, AccountType accountType)
    {
        string url = string.Empty;
        switch (accountType)
        {
            case AccountType.Vivo:
                url = "vivologin.pf";
                break;
            case AccountType.UC:
                break;
            case AccountType.HuaWei:

                break;
            case AccountType.GooglePlay:
                break;
            default:
                break;
        }
        // The success callback does nothing, because PostLogin has already stored the ids and
        // switched to the server container.
        PostLogin(url, param, (data) =>
        {
            return;
        }, null, accountType);
    }

    /// <summary>
    /// 第三方登录回来的数据
    /// </summary>
    public void OnAnySDKComplete(JObject data)
    {
        // Any value under the "error" key counts as a failure; the message is shown and the login
        // buttons come back.
        if (data["error"] != null)
        {
            PopMessageCtrl.Show((string)data["error"]);
            buttonsContainer.Show();
        }
        else
        {
            PlayerModel.instance.sLoginId = (string)data["loginId"];
            PlayerModel.instance.sUserCode = (string)data["usercode"];
            AnySDKInit.ShowToolBar();
            // The AnySDK channel value is stored under the same "accountType" key that AutoLogin
            // later reads as an AccountType.
            PlayerPrefs.SetInt("accountType", (int)ConfigMapping.ChannnelTye.AnySDK);
            buttonsContainer.Hide();
            serverContainer.Show();
        }
    }

    public void OnOtherLoginSuccess(JObject data, AccountType accountType)
    {
        PlayerModel.instance.sLoginId = (string)data["loginId"];
        PlayerModel.instance.sUserCode = (string)data["usercode"];
        // Saved so that AutoLogin can choose the matching login path on the next start.
        PlayerPrefs.SetInt("accountType", (int)accountType);

        buttonsContainer.Hide();
        serverContainer.Show();
    }

    public void HideInfoAboutLogin()
    {
        usernmameLabel.text = string.Empty;
        usernmameLabel.gameObject.SetActive(false);
        logoutButton.gameObject.SetActive(false);
    }

    public void ShowInfoAboutLogin()
    {
        usernmameLabel.gameObject.SetActive(true);
        logoutButton.gameObject.SetActive(true);
    }

    void Update()
    {

    }

    /// <summary>
    /// 退出登录
    /// isCallback是否是回调返回
    /// </summary>
    public static void LoginOut(bool isCallback)
    {
        // Clearing the stored password and openid stops AutoLogin from reusing them: its default
        // branch then finds an empty password, and the QQ/WeiXin branch passes an empty openId, so
        // both just show the buttons.
        PlayerPrefs.SetString("password", string.Empty);
        PlayerModel.instance.sLoginId = string.Empty;
        PlayerPrefs.SetString("openid", string.Empty);

        // The network key is reset on every logout, whether or not it came from an SDK callback.
        NetWork.ResetKey();
        if (!isCallback)
        {
            // Only the I4, AnySDK and UC channels get an SDK logout; other channels only clear
            // local state.
            switch (Singleton<ConfigMapping>.It.currentChannnelType)
            {
                case ConfigMapping.ChannnelTye.I4:
                    Messenger.Broadcast(NotifyTypes.I4Logout);
                    break;
                case ConfigMapping.ChannnelTye.AnySDK:
                    AnySDKInit.UserLogout();
                    break;
                case ConfigMapping.ChannnelTye.UC:
                    Messenger.Broadcast(NotifyTypes.UCLogout);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 退出登录界面内部逻辑（非退出游戏）
    /// 此时User Code 值不为空
    /// isCallback 用于区分是否为第三方SDK回调与用户自己点击退出
    /// 如果是第三方SDK退出登录回调，则不再执行LoginOut操作
    /// </summary>
    public void loginOutInside(bool isCallback = false)
    {
        //退出登录状态
        LoginOut(isCallback);

        //隐藏相关登录信息
        HideInfoAboutLogin();

        //关掉公告
        if (boardContainer.IsVisible)
        {
            // The board is closed only when it is open; the server panels are closed
            // unconditionally below.
            boardContainer.Close();
        }

        //关掉的服务器
        serverContainer.Close();
        ServerListContainer.Hide();

        //显示按钮菜单
        buttonsContainer.Show();
    }

    /// <summary>
    /// Resets the key and login id, closes every window, stops the heartbeat and then asks the
    /// scene manager to load the "login" scene; the stored password is kept, so AutoLogin can sign
    /// in again.
    /// </summary>
    public static void Relogin()
    {
        NetWork.ResetKey();
        PlayerModel.instance.sLoginId = string.Empty;
        Global.It.WindowMgr.CloseAllWindow();
        Global.It.StopHeartBeat();

        Messenger.Broadcast<string>(NotifyTypes.SceneManagerNotify, "login");
    }

    /// <summary>
    /// 退出当前账号
    /// </summary>
    public static void LoginOutFromOutside()
    {
        // Clearing the password before Relogin means that, on the fresh login screen, AutoLogin's
        // default branch finds no password and shows the buttons instead of signing straight back
        // in.
        PlayerPrefs.SetString("password", string.Empty);

        Relogin();
    }

    public void GetBoardInfo()
    {
        // OnBoardEcho handles the reply; a request failure only shows a message and does not go on
        // to AutoLogin.
        string url = NetWork.CenterHost + "/announcementlist.pf";
        JObject param = new JObject { { "gameid", Global.GameId.ToString() }, { "channelid", Global.ChannelId.ToString() } };
        NetWork.PostWithoutModule(url, param, OnBoardEcho, () =>
        {
            PopMessageCtrl.Show(Localization.Get("ggmyxx"));
        }, true);
    }

    /// <summary>
    /// 请求登录或者第三方登录
    /// </summary>
    public void PostLogin(string url, JObject myParams, Action<JObject> success, Action fail, AccountType accountType)
    {
        // url is relative to the center host. A "successFlag" key in the reply data marks an error
        // whatever its value. On a Self login error the buttons reappear only when the
        // login/register form is inactive, so an open form stays in place. A request failure hides
        // that form and restores the buttons before calling fail.
        NetWork.PostWithoutModule(NetWork.CenterHost + "/" + url, myParams,
            jn =>
            {
                JToken localData = jn["data"];
                // 返回错误消息
                if (localData["successFlag"] != null)
                {
                    PopMessageCtrl.Show((string)localData["message"]);
                    //登录失败
                    if (accountType != AccountType.Self)
                    {
                        buttonsContainer.Show();
                    }
                    else
                    {
                        if (LoginAndRegisterCtrl != null && !LoginAndRegisterCtrl.gameObject.activeSelf)
                        {
                            buttonsContainer.Show();
                        }
                    }
                }
                else
                {
                    //登录成功
                    PlayerPrefs.SetInt("accountType", (int)accountType);
                    PlayerModel.instance.sLoginId = (string)localData["loginId"];
                    PlayerModel.instance.sUserCode = (string)localData["usercode"];

                    buttonsContainer.Hide();
                    serverContainer.Show();

                    if (success != null)
                    {
                        // The callback receives the same data object that the ids were read from.
                        success((JObject)jn["data"]);
                    }

                    if (accountType == AccountType.Self)
                    {
                        // The "flag" field is cast to bool, so a Self login reply must contain it.
                        PlayerModel.instance.bTestUserFlag = (bool)localData["flag"];
                    }
                }
            }, () =>
            {
                LoginAndRegisterCtrl.Hide();
                buttonsContainer.Show();

                if (fail != null) fail();
            }, true
        );
    }

    /// <summary>
    /// 第三方登录请求
    /// 请求服务器返回loginId
    /// </summary>
    public void ThirdPartLogin(AccountType accountType, string openId)
    {
        // An empty openId means there is nothing to exchange, so the user goes back to the login
        // buttons.
        if (!string.IsNullOrEmpty(openId))
        {
            JObject param = null;
            var url = string.Empty;
            switch (accountType)
            {
                case AccountType.QQ:
                case AccountType.WeiXin:
                    // ms is the MD5 of openId joined with a suffix that depends on the type, and
                    // type is sent as the enum's integer value.
                    var ms = Statics.Md5Sum(openId + (accountType == AccountType.QQ ? "qqlogin" : "weixinlogin"));
                    param = new JObject { { "openid", openId }, { "type", ((int)accountType).ToString() }, { "ms", ms }, { "channelid", Global.ChannelId.ToString() } };
                    url = "tencentuserlogin.pf";
                    break;

                case AccountType.I4:
                    // For I4 the openId argument carries the SDK token, and for UC it carries the
                    // session id.
                    param = new JObject { { "token", openId }, { "channelid", Global.ChannelId.ToString() } };
                    url = "i4login.pf";
                    break;

                case AccountType.UC:
                    param = new JObject { { "sid", openId }, { "channelid", Global.ChannelId.ToString() } };
                    url = "uclogin.pf";
                    break;
            }


            PostLogin(url, param, (data) =>
            {
                // openid is saved only after the server accepts it, which lets AutoLogin reuse it
                // for QQ or WeiXin later.
                PlayerPrefs.SetString("openid", openId);
            }, null, accountType);
        }
        else
        {
            buttonsContainer.Show();
        }
    }

    /// <summary>
    /// 自动登录
    /// </summary>
    public void AutoLogin()
    {
        switch (Singleton<ConfigMapping>.It.currentChannnelType)
        {
            case ConfigMapping.ChannnelTye.Android:
            case ConfigMapping.ChannnelTye.IOS:
            case ConfigMapping.ChannnelTye.PC:
            case ConfigMapping.ChannnelTye.GooglePlay:
                // GetInt returns 0 when the key was never written, and that 0 is cast to
                // AccountType like any stored value.
                var accountType = (AccountType)PlayerPrefs.GetInt("accountType");
                switch (accountType)
                {
                    case AccountType.QQ:
                    case AccountType.WeiXin:
                        var openId = PlayerPrefs.GetString("openid");

                        ThirdPartLogin(accountType, openId);

                        break;

                    default:
                        var usercode = PlayerPrefs.GetString("usercode");
                        var password = PlayerPrefs.GetString("password");
                        // Both the stored user code and the password are needed; if either is
                        // missing, the manual login buttons are shown.
                        if (!string.IsNullOrEmpty(usercode) && !string.IsNullOrEmpty(password))
                        {
                            var url = "userlogin.pf";
                            var param = new JObject { { "usercode", usercode }, { "password", password } };

                            PostLogin(url, param, (data) =>
                            {
                                // The success callback sets the test-user flag from "flag" for
                                // whatever account type was stored.
                                PlayerModel.instance.bTestUserFlag = (bool)data["flag"];
                            }, null, accountType);
                        }
                        else
                        {
                            buttonsContainer.Show();
                        }
                        break;
                }
                break;

            case ConfigMapping.ChannnelTye.I4:
                Messenger.Broadcast(NotifyTypes.I4Login);
                break;

            case ConfigMapping.ChannnelTye.UC:
                Messenger.Broadcast(NotifyTypes.UCLogin);
                break;

            case ConfigMapping.ChannnelTye.AnySDK:
                // With no cached SDK data a fresh SDK login is requested. Otherwise the cache is
                // cleared before use so it is consumed only once, the screen is reset with
                // isCallback true so the SDK is not asked to log out, and the data is re-broadcast
                // as a login echo.
                if (String.IsNullOrEmpty(model.sdkData))
                {
                    Messenger.Broadcast(NotifyTypes.AnySDKLogin);
                }
                else
                {
                    var s = model.sdkData;
                    model.sdkData = string.Empty;
                    loginOutInside(true);
                    Messenger.Broadcast<string>(NotifyTypes.AnySDKLoginEcho, s);
                }
                break;

            case ConfigMapping.ChannnelTye.Vivo:
                Messenger.Broadcast(NotifyTypes.VivoLogin);
                break;
            case ConfigMapping.ChannnelTye.HuaWei:
                Messenger.Broadcast(NotifyTypes.HuaWeiLogin);
                break;
            default:
                break;
        }
    }

    void PlayAudio()
    {
        AudioManager.PlaySound("ttmx");
        Invoke("PlayWelcome", 1.6f);
    }

    void PlayWelcome()
    {
        string[] sounds = { "voice15", "voice16", "voice17", "voice20", "voice22", "voice23", "voice24", "voice25" };
        // r is 0..99 and half of those values are odd, so the voice plays on about half of the
        // visits.
        int r = UnityEngine.Random.Range(0, 100);
        bool flag = r % 2 == 1;
        if (flag)
        {
            // Random.Range with int arguments excludes the upper bound, so index is 0..7.
            int index = UnityEngine.Random.Range(0, sounds.Length);
            AudioManager.PlaySound(sounds[index]);
        }
    }

    public void OnBoardEcho(JObject jn)
    {
        // Closes the waiting indicator that GetVersionInfo opened.
        WaitingCtrl.Close(string.Empty);

        // An error reply, or an empty list, goes straight to AutoLogin. When an announcement is
        // shown, AutoLogin is not called from here.
        if (jn["data"]["successFlag"] != null)
        {
            AutoLogin();
        }
        else
        {
            var localList = jn["data"]["data"];
            var jArray = (JArray)localList;
            if (jArray.Count > 0)
            {
                boardContainer.Show(BoardContainer.Type.Board);
                // Only the first announcement in the list is shown.
                var model = jArray[0].ToObject<BoardModel>();
                boardContainer.RefreshView(model);
            }
            else
            {
                AutoLogin();
            }
        }

        // Sent after every board reply, with 0 and an empty string, unlike the 1 and user code
        // that RegisterContainer sends.
        Messenger.Broadcast<int, string, int>(NotifyTypes.SendAdvParams, 0, string.Empty, 0);
    }

    public void GetVersionInfo()
    {
        WaitingCtrl.Show(6f);
        //本地版本（小包),获取当前最新的版本（大包）

        string url = NetWork.CenterHost + "/gameclient.pf";
        JObject param = new JObject { { "gameid", Global.GameId.ToString() }, { "channelid", Global.ChannelId.ToString() }, { "version", Global.Version.ToString() } };
        NetWork.PostWithoutModule(url, param, (jn) =>
        {
            var localData = (JObject)jn["data"];
            // A "successFlag" key means there is no update entry: its bool becomes isReview and
            // forceStatus is 0. The waiting indicator then stays open until OnBoardEcho closes it.
            if (localData["successFlag"] != null)
            {
                PlayerModel.instance.isReview = (bool)localData["successFlag"];
                model.forceStatus = 0;
                GetBoardInfo();
            }
            else
            {
                WaitingCtrl.Close(string.Empty);
                var gameId = (int)localData["gameid"];
                var version = (string)localData["version"];
                model.forceUpdate = (bool)localData["forceflag"];
                // forceStatus becomes 1 for a forced update and 2 for an optional one, and the
                // download address is kept in the model.
                model.forceStatus = model.forceUpdate ? 1 : 2;
                model.updateAddress = (string)localData["address"];
                GetBoardInfo();
            }
        }, () =>
        {
            // If the version request fails, the announcement step is skipped and AutoLogin runs
            // directly.
            AutoLogin();
        }, true);
    }

    public void CloseWindow()
    {
        // Destroy takes effect at the end of the frame, so the scene controller can still be
        // closed on the next line.
        Destroy(gameObject);
        if (loginSceneCtrl)
            loginSceneCtrl.Close();
    }

    public static void Close()
    {
        if (loginViewCtrl != null)
        {
            // The static reference is cleared after closing, so a second Close does nothing.
            loginViewCtrl.CloseWindow();
            loginViewCtrl = null;
        }
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
        // Hiding the mask also removes any click handler that was attached to it.
        UIEventListener.Get(mask.gameObject).onClick = null;
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
    }

    public static void Show()
    {
        // The new instance registers itself as loginViewCtrl in its own Start.
        var loginView = Resources.Load("Views/LoginView/LoginView") as GameObject;
        NGUITools.AddChild(Global.It.UIParentTransform.gameObject, loginView);
    }
}
