/*
 * Registers the login-flow message listeners. The Login request posts the user code with the
 * current server id. The login echo's first data value picks the next step: 1 enters the game and
 * requests inline info, and 0 opens the role-creation story panel. Entering the game closes all
 * windows and switches to the "Adventure" scene. CallInlineInfo posts only after the login echo
 * has set LoginFlag, and it also triggers a refresh of whichever scene controllers exist.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class LoginNotify
    {
        public static void Init()
        {
            Messenger.AddListener<string>(NotifyTypes.Login, (userCode) =>
            { //向服务器发送请求
                NetWork.Post(Modules.Login, new JArray { userCode, LoginModel.CurrentServerId });
            });
            Messenger.AddListener<JObject>(NotifyTypes.LoginEcho, (jn) =>
            {
                JArray data = (JArray)jn["data"];
                // The flag comes from data[0]. Any value other than 0 or 1 still sets LoginFlag
                // but broadcasts nothing.
                int flag = (int)data[0];
                // LoginFlag is set before the switch, so the CallInlineInfo broadcast in case 1
                // passes its LoginFlag check in that listener.
                PlayerModel.instance.LoginFlag = true;
                switch (flag)
                {
                    case 1:
                        //进入游戏界面
                        Messenger.Broadcast(NotifyTypes.EnterGame);

                        // By this point EnterGame has already closed the windows and requested the
                        // "Adventure" scene.
                        Messenger.Broadcast<bool>(NotifyTypes.OpenInnerBoardWindow, false);//关闭新版内嵌窗口
                        // sLoginId is passed as the user code here, while the Login request posted
                        // whatever string it was broadcast with.
                        Messenger.Broadcast<string>(NotifyTypes.CallInlineInfo, PlayerModel.instance.sLoginId);
                        break;
                    case 0:
                        //没有角色,创建角色
                        Messenger.Broadcast(NotifyTypes.ShowInitStoryPanel, PlayerModel.instance.sLoginId);
                        break;
                    default:
                        break;
                }
            });

            //进入游戏后的操作
            Messenger.AddListener(NotifyTypes.EnterGame, () =>
            {
                //关闭登录界面
                if (Global.It != null)
                {
                    // The null check on Global.It lets EnterGame run without that object and still
                    // switch scenes.
                    Global.It.WindowMgr.CloseAllWindow();
                }
                Messenger.Broadcast<string>(NotifyTypes.SceneManagerNotify, "Adventure");
                EventsModel.GuideInted = false;
            });

            Messenger.AddListener(NotifyTypes.OpenLoginWindow, () =>
            {
                LoginViewCtrl.Show();
                // Hides the loading overlay by destroying LoadingUIRoot through the
                // HideLoadingPanel listener below.
                Messenger.Broadcast(NotifyTypes.HideLoadingPanel);
            });

            Messenger.AddListener(NotifyTypes.OnLoginOut, () =>
            {
                // Logs out through the live login view when one exists, otherwise through the
                // static path.
                if (LoginViewCtrl.loginViewCtrl != null)
                {
                    LoginViewCtrl.loginViewCtrl.loginOutInside(true);
                }
                else
                {
                    LoginViewCtrl.LoginOutFromOutside();
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.CreateRoleEcho, (obj) =>
            {
                StoryPanelCtrl.InputNameEnd();
                //发送调用广告接口请求
                Messenger.Broadcast<int, string, int>(NotifyTypes.SendAdvParams, 2, PlayerModel.instance.sUserCode, LoginModel.CurrentServerId);
            });

            Messenger.AddListener<string>(NotifyTypes.CallInlineInfo, (userCode) =>
            {
                if (PlayerModel.instance.LoginFlag)
                {
                    NetWork.Post(Modules.InlineInfo, new JArray { userCode, LoginModel.CurrentServerId });
                    // The scene refresh is broadcast right after the post, without waiting for
                    // CallInlineInfoEcho.
                    Messenger.Broadcast(NotifyTypes.RefreshCurrentScene);
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallInlineInfoEcho, (obj) =>
            {
                JArray array = (JArray)obj["data"];
                if (array.Count > 0)
                {
                    // Only the first element is forwarded, cast to JArray. ShowInlineNoticePanel
                    // then opens the panel only if that inner array is non-empty.
                    Messenger.Broadcast<JArray>(NotifyTypes.ShowInlineNoticePanel, (JArray)array[0]);
                }
            });
            Messenger.AddListener(NotifyTypes.HideLoadingPanel, () =>
            {
                // GameObject.Find only returns active objects, so a LoadingUIRoot already hidden
                // by AlertMsgEcho is not found or destroyed here.
                GameObject loadingPanel = GameObject.Find("LoadingUIRoot");
                if (loadingPanel != null)
                {
                    UnityEngine.GameObject.Destroy(loadingPanel);
                }
            });
            Messenger.AddListener<JArray>(NotifyTypes.ShowInlineNoticePanel, (data) =>
            {
                if (data.Count > 0)
                {
                    InlineNoticePanelCtrl.Show(data);
                }
            });
            Messenger.AddListener(NotifyTypes.RefreshCurrentScene, () =>
            {
                // The two checks are independent. If both the mining and adventure controllers
                // exist, both refreshes fire.
                if (MiningModel.MeshSceneCtrl != null)
                {
                    Messenger.Broadcast(NotifyTypes.MiningBaseData);
                }
                if (AdventureModel.SceneCtrl != null)
                {
                    // The adventure data request carries the world, area and point ids in that
                    // order.
                    Messenger.Broadcast<JArray>(NotifyTypes.CallAdventureData, new JArray()
                    {
                        PlayerModel.instance.WorldId,
                        PlayerModel.instance.AreaId,
                        PlayerModel.instance.PointId,
                    });
                }
            });
        }
    }
}
