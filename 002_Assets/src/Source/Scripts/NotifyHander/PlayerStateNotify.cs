/*
 * Registers message-bus listeners for the player status window, the menu unlock data and the
 * resource rates. Each request notification posts an empty JArray to its server module. Each
 * status echo takes the reply's "data" array and picks one of two paths on whether
 * PlayerStateCtrl.ctrl is null: it either opens the window or updates and redraws the one already
 * open. The menu echo starts the guide at most once, guarded by EventsModel.GuideInted, then
 * passes the button ids and tips to AdventureMainCtrl.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class PlayerStateNotify : MonoBehaviour
    {
        public static void Init()
        {
            // 玩家状态数据返回
            Messenger.AddListener<JObject>(NotifyTypes.PlayerInfoEcho, (jn) =>
            {
                PlayerStateCtrl ctrl = PlayerStateCtrl.ctrl;
                // With no window yet, the reply opens it and also fires the two account-recording
                // broadcasts, so those run only when the window is created, not on later
                // refreshes.
                if (ctrl == null)
                {
                    PlayerStateCtrl.Show(jn["data"] as JArray);

                    // 新打平台一起记录账户数据
                    Messenger.Broadcast(NotifyTypes.TalkingDataGAStart);
                    Messenger.Broadcast(NotifyTypes.TDGAAccountSets);
                }
                else
                {
                    // UpdateData comes before RefreshView so the redraw uses the new values.
                    ctrl.UpdateData(jn["data"] as JArray);
                    ctrl.RefreshView();
                }
            });

            // 玩家状态数据返回
            Messenger.AddListener<JArray>(NotifyTypes.PlayerInfoRefresh, (jn) =>
            {
                // Same show-or-update choice as PlayerInfoEcho, but the payload already is the
                // array and no account broadcasts are sent.
                PlayerStateCtrl ctrl = PlayerStateCtrl.ctrl;
                if (ctrl == null)
                {
                    PlayerStateCtrl.Show(jn);
                }
                else
                {
                    ctrl.UpdateData(jn);
                    ctrl.RefreshView();
                }
            });

            Messenger.AddListener(NotifyTypes.OpenPlayerStateWindow, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.PlayerInfo, new JArray());
            });

            // 获取菜单开关
            Messenger.AddListener(NotifyTypes.GetMenuOpenInfo, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.GetMenuOpenInfo, new JArray());
            });

            Messenger.AddListener<JArray>(NotifyTypes.ResourceChangeSpeed, (data) =>
            {
                // Element 0 is gold per second and element 1 is exp per second; the explicit int
                // casts throw if either element is not convertible to a number.
                PlayerModel.instance.goldPerSecond = (int)data[0];
                PlayerModel.instance.expPerSecond = (int)data[1];
            });

		    // 获取菜单开关返回
            Messenger.AddListener<JObject>(NotifyTypes.GetMenuOpenInfoEcho, (obj) =>
            {
                var data = obj["data"] as JArray;

                if (!EventsModel.GuideInted)
                {
                    // The flag is set before GuideHandler.Start, so every later menu echo skips
                    // the guide.
                    EventsModel.GuideInted = true;
                    GuideHandler.Start(data[0].ToString());
                }

                var btnsData = data[1] as JArray;
                List<int> btnOpens = new List<int>();
                Dictionary<int, string> btnTips = new Dictionary<int, string>();
                // Each entry is an array with the button id at index 0 and its tip text at index
                // 3; Dictionary.Add throws ArgumentException if an id appears twice.
                foreach (JArray btnData in btnsData)
                {
                    btnOpens.Add((int)btnData[0]);
                    btnTips.Add((int)btnData[0], btnData[3].ToString());
                }

                AdventureMainCtrl.DisableBtns(btnOpens, btnTips);
            });
        }
    }
}
