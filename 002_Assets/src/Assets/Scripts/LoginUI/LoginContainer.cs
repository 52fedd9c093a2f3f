/*
 * Fills the account and password fields from PlayerPrefs, checks both when the login button is
 * clicked, and sends a self-account login through the shared LoginViewCtrl. Unity calls OnEnable
 * before Start on first activation, so Start's saved password shows the first time. Each later
 * re-activation only runs OnEnable, which refills the account and clears the password. The
 * password is stored only from the success callback.
 */
using Game;
using Newtonsoft.Json;
using UnityEngine;

using Transform = UnityEngine.Transform;
using Newtonsoft.Json.Linq;


/// <summary>
/// 登录界面容器
/// </summary>
public class LoginContainer : MonoBehaviour
{
    /// <summary>
    /// 容器所属的登录控制器
    /// </summary>
    private LoginViewCtrl ctrl;
    /// <summary>
    /// 用户名输入
    /// </summary>
    public UIInput userNamrInput;
    /// <summary>
    /// 密码输入
    /// </summary>
    public UIInput passwordInput;

    /// <summary>
    /// 登录按钮
    /// </summary>
    public UIButton loginButton;

    // Use this for initialization
    void Start()
    {
        this.ctrl = LoginViewCtrl.loginViewCtrl;

        var usercode = PlayerPrefs.GetString("usercode");//之前成功登陆的帐号名
        string pass = PlayerPrefs.GetString("password");//之前成功登陆的密码

        userNamrInput.value = usercode;//上次登录账号
        passwordInput.value = pass;

        // Start runs once, so the click handler is added only once however often the panel is
        // shown again.
        EventDelegate.Add(loginButton.onClick, OnLoginClick);
    }

    private void PostLogin(string usercode, string password)
    {
        string url = "userlogin.pf";
        JObject param = new JObject();
        param["usercode"] = usercode;
        param["password"] = password;
        // Only the password is saved on success; no failure callback is given and the request is
        // marked AccountType.Self.
        LoginViewCtrl.loginViewCtrl.PostLogin(url, param, (JObject data) =>
        {
            //登录成功
            PlayerPrefs.SetString("password", password);
        }, null, AccountType.Self);
    }

    /// <summary>
    /// 登录按钮事件
    /// </summary>
    private void OnLoginClick()
    {
        if (string.IsNullOrEmpty(this.userNamrInput.value))
        {
            PopMessageCtrl.Show(Localization.Get("zhmnwk"));
            return;
        }
        // Lengths 3 to 16 inclusive pass; a 2- or 17-character account shows the message and stops
        // before any password check.
        if (userNamrInput.value.Length < 3 || userNamrInput.value.Length > 16)
        {
            PopMessageCtrl.Show(Localization.Get("zhzc"));
            return;
        }
        if (string.IsNullOrEmpty(this.passwordInput.value))
        {
            PopMessageCtrl.Show(Localization.Get("mmbwk"));
            return;
        }
        if (passwordInput.value.Length < 3 || passwordInput.value.Length > 16)
        {
            PopMessageCtrl.Show(Localization.Get("mmzf"));
            return;
        }
        PostLogin(this.userNamrInput.value, this.passwordInput.value);
    }


    private void OnEnable()
    {
        this.userNamrInput.value = PlayerPrefs.GetString("usercode");
        this.passwordInput.value = string.Empty;
    }
}
