/*
 * Holds the entry buttons of the login screen and routes their clicks. The register/login button
 * either opens the built-in login/register panel or broadcasts a channel-specific login notice.
 * The QQ and WeiXin buttons only broadcast their own notices. The guide button performs an
 * anonymous login against the center host. Show decides per channel which buttons are visible. The
 * guide and built-in paths both use ctrl, so it must be assigned in the Inspector before those
 * clicks.
 */
using Game;
using UnityEngine;

using Newtonsoft.Json;

using Transform = UnityEngine.Transform;
using Newtonsoft.Json.Linq;

public class ButtonsContainer : MonoBehaviour
{

    public UIButton RegisterOrLoginButton;
    public UIButton QQButton;
    public UIButton WeiXinButton;
    public UIButton GuideButton;
    /// <summary>
    /// 当前的控制
    /// </summary>
    public LoginViewCtrl ctrl;

    // Use this for initialization
    void Start()
    {
        // Handlers are added once here; Show and Hide only toggle objects and never rebind.
        EventDelegate.Add(RegisterOrLoginButton.onClick, OnLoginClick);
        EventDelegate.Add(QQButton.onClick, OnQQClick);
        EventDelegate.Add(WeiXinButton.onClick, OnWeiXinClick);
        EventDelegate.Add(GuideButton.onClick, OnGuideClick);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    private void OnGuideClick()
    {
        // The full URL is built from NetWork.CenterHost, and the request carries only uid set to
        // -1.
        string url = NetWork.CenterHost + "/anonymouslogin.pf";
        JObject param = new JObject();
        param["uid"] = "-1";
        NetWork.PostWithoutModule(url, param, (JObject jn) =>
        {
            var data = (JObject)jn["data"];
            // Any successFlag in the reply data is treated as failure: its message is shown in red
            // and the container stays visible. Otherwise the reply is read as a guest account.
            if (data["successFlag"] != null)
            {
                PopMessageCtrl.Show((string)data["message"], "FF0000");
            }
            else
            {
                this.gameObject.SetActive(false);
                PlayerPrefs.SetString("password", "123456");
                // loginId, usercode and flag from the reply are copied into PlayerModel before the
                // server list is opened.
                PlayerModel.instance.sLoginId = (string)data["loginId"];
                PlayerModel.instance.sUserCode = (string)data["usercode"];

                PlayerModel.instance.bTestUserFlag = (bool)data["flag"];
                ctrl.serverContainer.Show();
            }
        }, null, true);
    }

    private void OnQQClick()
    {
        Messenger.Broadcast(NotifyTypes.TencentLogin);
    }

    private void OnWeiXinClick()
    {
        Messenger.Broadcast(NotifyTypes.WeiXinLogin);
    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// 注册或登录按钮事件
    /// </summary>
    private void OnLoginClick()
    {
        // Channels with built-in accounts hide these buttons and open the panel. With no saved
        // usercode, for example a first install, it opens on the register tab, and otherwise on
        // the login tab. SDK channels only broadcast a notice and leave this container visible;
        // unlisted channels do nothing.
        switch (Singleton<ConfigMapping>.It.currentChannnelType)
        {
            case ConfigMapping.ChannnelTye.Android:
            case ConfigMapping.ChannnelTye.IOS:
            case ConfigMapping.ChannnelTye.PC:
            case ConfigMapping.ChannnelTye.GooglePlay:
                this.gameObject.SetActive(false);
                var usercode = PlayerPrefs.GetString("usercode");
                if (string.IsNullOrEmpty(usercode))
                {
                    ctrl.LoginAndRegisterCtrl.ShowRegisterView();
                }
                else
                {
                    ctrl.LoginAndRegisterCtrl.ShowLoginView();
                }
                break;
            case ConfigMapping.ChannnelTye.I4:
                Messenger.Broadcast(NotifyTypes.I4Login);
                break;
            case ConfigMapping.ChannnelTye.AnySDK:
                Messenger.Broadcast(NotifyTypes.AnySDKLogin);
                break;
            case ConfigMapping.ChannnelTye.UC:
                Debug.Log("调用UCLogin");
                Messenger.Broadcast(NotifyTypes.UCLogin);
                break;
            case ConfigMapping.ChannnelTye.Vivo:
                Debug.Log("调用VivoLogin");
                Messenger.Broadcast(NotifyTypes.VivoLogin);
                break;
            case ConfigMapping.ChannnelTye.HuaWei:
                Debug.Log("调用HuaWeiLogin");
                Messenger.Broadcast(NotifyTypes.HuaWeiLogin);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
        // QQ and WeiXin are hidden on every Show; QQ is never re-enabled here, and WeiXin only on
        // Android, iOS and PC outside review mode.
        this.QQButton.gameObject.SetActive(false);
        this.WeiXinButton.gameObject.SetActive(false);
        switch (Singleton<ConfigMapping>.It.currentChannnelType)
        {
            case ConfigMapping.ChannnelTye.Android:
            case ConfigMapping.ChannnelTye.IOS:
            case ConfigMapping.ChannnelTye.PC:
                // In review mode on these channels the guide button is shown in place of WeiXin.
                if (PlayerModel.instance.isReview)
                {
                    this.GuideButton.gameObject.SetActive(true);
                }
                else
                {
                    this.GuideButton.gameObject.SetActive(false);
                    this.WeiXinButton.gameObject.SetActive(true);
                }
                break;
            case ConfigMapping.ChannnelTye.GooglePlay:
                this.GuideButton.gameObject.SetActive(true);
                break;
            default:
                // Other channels leave the guide button as it was and move the register/login
                // button to the fixed local position (22, -69).
                RegisterOrLoginButton.transform.localPosition = new Vector3(22, -69);
                break;
        }
    }
}
