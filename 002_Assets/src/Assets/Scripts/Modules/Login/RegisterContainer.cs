/*
 * A registration form that checks user name and password input, then posts a new account to the
 * center host's userregister endpoint. On success it stores the password and account type in
 * PlayerPrefs, and the login id, user code and test flag in PlayerModel, then opens the server
 * container of the shared LoginViewCtrl. The register button is enabled or disabled by the
 * agreement toggle, and the agreement text comes from a localized XML resource and is shown in the
 * board container.
 */
using UnityEngine;
using System;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;

public class RegisterContainer : UnityEngine.MonoBehaviour
{
    LoginViewCtrl ctrl;

    public UIButton registerButton;
    public UIInput userNamrInput;
    public UIInput passwordInput;
    public UIInput passwordAgainInput;

    public UILabel ArgeeLabel;

    public UIToggle checkBox;

    private string agreeStr = string.Empty;

    void Start()
    {
        // Relies on LoginViewCtrl having set its static instance before this Start runs.
        ctrl = LoginViewCtrl.loginViewCtrl;

        EventDelegate.Add(registerButton.onClick, OnRegisterClick);

        UIEventListener.Get(ArgeeLabel.gameObject).onClick = OnAgreeLabelClick;

        //本地数据加载
        var textAsset = Resources.Load(Mapping.folderPath + Singleton<ConfigMapping>.It.dataLanguagePath + "AgreeText", typeof(TextAsset)) as TextAsset;
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        // The agreement text is the inner text of the root "desc" element in the language-specific
        // AgreeText asset.
        agreeStr = xml.SelectSingleNode("desc").InnerText;

        EventDelegate.Add(checkBox.onChange, OnCheckBoxChange);
    }

    void OnCheckBoxChange()
    {
        // Registering is possible only while the agreement toggle is checked.
        registerButton.isEnabled = checkBox.value;
    }

    void OnAgreeLabelClick(GameObject go)
    {
        ctrl.boardContainer.Show(BoardContainer.Type.Agree);
        ctrl.boardContainer.RefreshView(new BoardModel { Content = agreeStr });
    }

    void OnRegisterClick()
    {
        //输入验证
        if (string.IsNullOrEmpty(userNamrInput.value))
        {
            PopMessageCtrl.Show(Localization.Get("zhmnwk"));
            return;
        }
        // Lengths from 3 to 16 characters inclusive are accepted, so "ab" is rejected and "abc" is
        // accepted; the password uses the same range.
        if (userNamrInput.value.Length < 3 || userNamrInput.value.Length > 16)
        {
            PopMessageCtrl.Show(Localization.Get("zhzc"));
            return;
        }
        if (string.IsNullOrEmpty(passwordInput.value))
        {
            PopMessageCtrl.Show(Localization.Get("mmbwk"));
            return;
        }
        if (passwordInput.value.Length < 3 || passwordInput.value.Length > 16)
        {
            PopMessageCtrl.Show(Localization.Get("mmzf"));
            return;
        }
        // The check is exact, so any difference between the two password fields is rejected.
        if (passwordInput.value != passwordAgainInput.value)
        {
            PopMessageCtrl.Show(Localization.Get("mmbyz"));
            return;
        }
        var url = NetWork.CenterHost + "/userregister.pf";
        var param = new JObject { { "usercode", userNamrInput.value }, { "password", passwordInput.value }, { "channelid", Global.ChannelId.ToString() } };
        NetWork.PostWithoutModule(url, param, (jn) =>
        {
            var localData = (JObject)jn["data"];
            if (localData["successFlag"] != null)
            {
                // A "successFlag" key in the reply marks a failure, and its message is shown in
                // red.
                PopMessageCtrl.Show((string)localData["message"], "FF0000");
            }
            else
            {
                // The password is read back from the input field inside the callback, which works
                // because the fields are cleared only in OnEnable.
                PlayerPrefs.SetString("password", passwordInput.value);
                PlayerModel.instance.sLoginId = (string)localData["loginId"];
                PlayerPrefs.SetInt("accountType", (int)AccountType.Self);
                PlayerModel.instance.sUserCode = (string)localData["usercode"];
                PlayerModel.instance.bTestUserFlag = (bool)localData["flag"];
                ctrl.serverContainer.Show();

                // Sends 1 and the new user code, while LoginViewCtrl.OnBoardEcho sends 0 and an
                // empty string with the same notification.
                Messenger.Broadcast<int, string, int>(NotifyTypes.SendAdvParams, 1, PlayerModel.instance.sUserCode, 0);
            }
        }, null
        , true);
    }

    void Update()
    {
    }

    void OnEnable()
    {
        // The form is blank each time it is shown.
        userNamrInput.value = string.Empty;
        passwordInput.value = string.Empty;
        passwordAgainInput.value = string.Empty;
    }
}
