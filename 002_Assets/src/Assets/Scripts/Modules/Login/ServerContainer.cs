/*
 * Shows the chosen game server and starts play on it. Show posts to serverlist, activates the
 * panel and begins a poll that re-requests the list every 10 seconds while the panel stays active.
 * UpdateData chooses currentServer by preferring recently played servers that still appear in the
 * list. Play records the server in a recent list of at most two entries saved to PlayerPrefs,
 * clears cached data when the server or user changed, points the network host at the server and
 * broadcasts Login.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using DG.Tweening;

namespace Game
{
    public class ServerContainer : MonoBehaviour
    {

        public UIButton ChooseButton;
        public UIButton PlayButton;
        public UILabel ServerLabel;
        public UISprite TypeSprite;

        public LoginViewCtrl ctrl;

        /// <summary>
        /// Filled by UpdateData or LocalShow(server); it stays null until a server list has been
        /// received.
        /// </summary>
        public LoginModel.Server currentServer;


        void Start()
        {
            //添加服务器点击事件
            EventDelegate.Add(PlayButton.onClick, Play);
            EventDelegate.Add(ChooseButton.onClick, OnChooseClick);
            // The logout button belongs to LoginViewCtrl, but its click handler is attached here.
            EventDelegate.Add(ctrl.logoutButton.onClick, OnLoginOut);
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        public void Play()
        {
            // Play stops with a message when no server is chosen or ServerItem.Response rejects
            // the current one.
            if(currentServer == null || !ServerItem.Response(currentServer))
            {
                PopMessageCtrl.Show(Localization.Get("fwqwhz"));
                return;
            }

            //当玩家用户名改变或者服务器改变是，需要清掉所有缓存
            if (LoginModel.latelyList == null || LoginModel.latelyList.Count == 0 || (LoginModel.latelyList.Count > 0 && LoginModel.latelyList[0].serverId != currentServer.serverId))
            {
                // This check has to run before AddLocalServer changes the recent list; the flag is
                // set when there is no history or when its first entry is a different server.
                PlayerModel.instance.serverChanged = true;
            }

            AddLocalServer(currentServer);

            // Either flag triggers a single cache-clear broadcast, and both flags are reset
            // afterwards.
            if (PlayerModel.instance.serverChanged || PlayerModel.instance.userCodeChanged)
            {
                Debug.Log("ClearTilesDataCache");
                Messenger.Broadcast(NotifyTypes.ClearTilesDataCache);
                PlayerModel.instance.serverChanged = false;
                PlayerModel.instance.userCodeChanged = false;
            }

            // The web host and server id are set before the Login broadcast, which carries the
            // stored login id.
            NetWork.WebHost = currentServer.serveraddress;
            PlayerModel.instance.serverId = currentServer.serverId;
            Messenger.Broadcast<string>(NotifyTypes.Login, PlayerModel.instance.sLoginId);
        }

        /// <summary>
        /// 退出
        /// </summary>
        void OnLoginOut()
        {
            ctrl.loginOutInside();
        }

        void OnEnable()
        {
            var widiget = GetComponent<UIWidget>();
            widiget.UpdateAnchors();

            // Each time the panel is shown it grows from 0.6 to full scale over 0.25 s.
            transform.localScale = new Vector3(.6f, .6f, .6f);
            DOTween.To(() => transform.localScale, ver =>
            {
                transform.localScale = ver;
            }, new Vector3(1, 1, 1), .25f).SetEase(Ease.InBack);

            PlayButton.gameObject.SetActive(true);
        }

        //添加到服务器列表
        public void AddLocalServer(LoginModel.Server server)
        {
            // A non-null recent list is changed in place.
            List<LoginModel.Server> list = LoginModel.latelyList;
            var jsonList = string.Empty;
            if (list == null)
            {
                // The timestamp is 14 digits of local time, from year down to seconds.
                server.time = DateTime.Now.ToString("yyyyMMddHHmmss");
                list = new List<LoginModel.Server> { server };
            }
            else
            {
                var serverInfo = list.FirstOrDefault(n => n.serverId == server.serverId);
                if (serverInfo == null)
                {
                    // A new server first trims the list to at most one entry and is then appended
                    // at the end; for example, [A, B] plus C becomes [A, C].
                    while (list.Count >= 2)
                    {
                        list.RemoveAt(list.Count - 1);
                    }

                    server.time = DateTime.Now.ToString("yyyyMMddHHmmss");
                    list.Add(server);
                }
                else
                {
                    // A known server keeps its position in the list and takes the new time,
                    // address, status and name.
                    serverInfo.time = DateTime.Now.ToString("yyyyMMddHHmmss");
                    serverInfo.serveraddress = server.serveraddress;
                    serverInfo.status = server.status;
                    serverInfo.servername = server.servername;
                }
            }
            // The stored string has every quote escaped with a backslash.
            jsonList = JsonConvert.SerializeObject(list, Formatting.None).Replace("\"", "\\\"");
            PlayerPrefs.SetString("ServerList", jsonList);
        }

        /// <summary>
        /// 响应ChooseButton点击事件
        /// </summary>
        void OnChooseClick()
        {
            // Choosing a server swaps this panel for the full server list.
            Hide();
            ctrl.ServerListContainer.Show();
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }


        /// <summary>
        /// 显示服务器相关信息
        /// </summary>
        public void Show()
        {
            // The login/register form is hidden, the account label is filled in and a loading text
            // is shown. The panel itself appears only after the list reply arrives, and there is
            // no failure handler.
            ctrl.LoginAndRegisterCtrl.Hide();
            ctrl.usernmameLabel.text = Localization.Get("zhanghu") + ": " + PlayerModel.instance.sUserCode;

            ServerLabel.text = Localization.Get("jzz");
            var url = NetWork.CenterHost + "/serverlist.pf";
            var param = new JObject { { "gameid", Global.GameId.ToString() }, { "channelid", Global.ChannelId.ToString() } };
            NetWork.PostWithoutModule(url, param,
            (jn) =>
            {
                LocalShow();

                ServerCallback(jn);

                ctrl.ShowInfoAboutLogin();
            }, null
            , true);
        }

        public void LocalShow()
        {
            gameObject.SetActive(true);
            // The coroutine is started by name so that StopCoroutine can stop it by the same name.
            StartCoroutine("RefreshServer");
        }

        public void LocalShow(LoginModel.Server server)
        {
            LocalShow();
            currentServer = server;
            RefreshView();
        }

        void OnDisable()
        {
            // Disabling the panel stops the polling, and LocalShow starts it again.
            StopCoroutine("RefreshServer");
        }

        void OnDestory()
        {
            StopCoroutine("RefreshServer");
        }

        public void UpdateData(JObject jn)
        {
            // gzip is optional; when it is absent, NetWork.IsWithGZip keeps its current value.
            var gzip = jn["data"]["gzip"];
            if (gzip != null)
            {
                NetWork.IsWithGZip = (bool)gzip;
            }

            var serverList = jn["data"]["data"];
            if (serverList == null)
            {
                // With no list in the reply, the model and currentServer stay unchanged.
                return;
            }

            ctrl.model.allList = JsonConvert.DeserializeObject<List<LoginModel.Server>>(serverList.ToString(Formatting.None));

            if (LoginModel.latelyList == null || LoginModel.latelyList.Count == 0)
            {
                currentServer = ctrl.model.allList[0];
            }
            else
            {
                // The recent list is searched in order and the first entry still present in the
                // new list is chosen; for example, with recent [A, B] and a list without A, B is
                // chosen. If none match, the first listed server is used.
                int index = 0;
                LoginModel.Server server = null;
                while (index <= LoginModel.latelyList.Count - 1 && server == null)
                {
                    server = ctrl.model.allList.FirstOrDefault(n => n.serverId == LoginModel.latelyList[index].serverId);
                    index++;
                }
                currentServer = server ?? ctrl.model.allList[0];
            }
        }


        /// <summary>
        /// 服务器列表回调
        /// </summary>
        void ServerCallback(JObject jn)
        {
            UpdateData(jn);

            RefreshView();
        }

        private IEnumerator RefreshServer()
        {
            // The wait comes before the request, so the first refresh happens 10 s after the panel
            // appears. The next cycle starts only from the reply callback, so a failed request
            // ends the polling.
            yield return new WaitForSeconds(10f);//每10秒刷新一次服务器信息
            var url = NetWork.CenterHost + "/serverlist.pf";
            var param = new JObject { { "gameid", Global.GameId.ToString() }, { "channelid", Global.ChannelId.ToString() } };
            NetWork.PostWithoutModule(url, param,
            (jn) =>
            {
                // Replies that arrive after the panel is hidden are dropped, and polling is not
                // restarted.
                if (gameObject == null || !gameObject.activeSelf) return;

                ServerCallback(jn);
                StartCoroutine("RefreshServer");
            }, null
            , true);
        }

        public void RefreshView()
        {
            // currentServer must be set before this runs; its id is also published to
            // LoginModel.CurrentServerId.
            ServerLabel.text = currentServer.servername;
            TypeSprite.spriteName = GetStatusSprite(currentServer.status);
            TypeSprite.MakePixelPerfect();

            LoginModel.CurrentServerId = currentServer.serverId;
        }

        /// <summary>
        /// 获取状态图片
        /// </summary>
        private static string GetStatusSprite(int status)
        {
            // Status values outside 0..5 fall back to the "weihuzhong" sprite.
            var sprite = string.Empty;
            switch (status)
            {
                case 0: //准备
                    sprite = "zhunbei";
                    break;
                case 1: //正常
                    sprite = "changtong";
                    break;
                case 2: //火爆
                    sprite = "huobao";
                    break;
                case 3: //拥挤
                    sprite = "yongji";
                    break;
                case 4: //推荐
                    sprite = "tuijian";
                    break;
                case 5: //新服
                    sprite = "xinfu";
                    break;
                default:
                    sprite = "weihuzhong";
                    break;
            }
            return sprite;
        }
    }
}
