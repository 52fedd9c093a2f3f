/*
 * Connects the mail panels to the server. Request notifications post to mail modules, and their
 * echoes open or refresh the receive and read/write panels. One shared player-choose delegate is
 * added to OnPlayerChoose each time the read/write panel is shown and removed when that panel
 * reports it is hidden. Sending or deleting mail closes the read/write panel or re-requests the
 * receive list, then pops a localized confirmation.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class MailNotify
    {
        public static void Init()
        {

            Messenger.AddListener(NotifyTypes.CallReceiveMailPanel, () =>
            {
                NetWork.Post(Modules.CallReceiveMailPanelData, new JArray());
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallReceiveMailPanelEcho, (obj) =>
            {
                JArray data = (JArray)obj["data"];
                ReceiveMailPanelCtrl.Show(data);
            });

            // Kept in a local so that RemoveListener gets the same delegate instance that
            // AddListener registered. The tab argument is ignored, and only the friend's id and
            // nickname fill the panel.
            Callback<FriendChooseModel.Friend, FriendChooseModel.Tabs> onPlayerChooseInReadWriteMailPanel = (player, type) =>
            {
                ReadWriteMailPanelCtrl.SetValues(player.sFriendId, player.sNickName);
            };

            Messenger.AddListener<JArray>(NotifyTypes.ShowReadWriteMailPanel, (data) =>
            {
                ReadWriteMailPanelCtrl.Show(data);
                // Added on every show. The hide listener is the only place it is removed.
                Messenger.AddListener<FriendChooseModel.Friend, FriendChooseModel.Tabs>(NotifyTypes.OnPlayerChoose, onPlayerChooseInReadWriteMailPanel);
            });

            Messenger.AddListener<int>(NotifyTypes.CallReadWriteMailPanel, (int id) =>
            {
                NetWork.Post(Modules.CallReadWriteMailPanelData, new JArray()
                {
                    id
                });
            });

            //阅读/手写面板隐藏后删除选择玩家监听
            Messenger.AddListener(NotifyTypes.ReadWriteMailPanelHided, () =>
            {
                Messenger.RemoveListener<FriendChooseModel.Friend, FriendChooseModel.Tabs>(NotifyTypes.OnPlayerChoose, onPlayerChooseInReadWriteMailPanel);
                // The receive list is re-requested only while its panel controller exists.
                if (ReceiveMailPanelCtrl.ctrl != null)
                {
                    Messenger.Broadcast(NotifyTypes.CallReceiveMailPanel);
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallReadWriteMailPanelEcho, (obj) =>
            {
                JArray data = (JArray)obj["data"];
                // The first row of the echo data must hold at least seven values.
                JArray a = (JArray)data[0];
                // The panel receives eight values: false followed by a[0] to a[6]. For example, a
                // = [x0..x6] becomes [false, x0, …, x6].
                Messenger.Broadcast(NotifyTypes.ShowReadWriteMailPanel, new JArray()
                {
                    false,
                    a[0],
                    a[1],
                    a[2],
                    a[3],
                    a[4],
                    a[5],
                    a[6]
                });
            });

            Messenger.AddListener<JObject>(NotifyTypes.SendMailEcho, (obj) =>
            {
                ReadWriteMailPanelCtrl.Hide();
                PopMessageCtrl.Show(Localization.Get("yjfscg"));
            });

            Messenger.AddListener<JArray>(NotifyTypes.DeleteMails, (data) =>
            {
                // The broadcast array is posted unchanged as the request payload.
                NetWork.Post(Modules.DeleteMails, data);
            });

            Messenger.AddListener<JObject>(NotifyTypes.DeletedMailsEcho, (obj) =>
            {
                // When the read/write panel is open it is only hidden here; the receive list is
                // re-requested directly only when that panel is absent.
                if (ReadWriteMailPanelCtrl.ctrl != null)
                {
                    ReadWriteMailPanelCtrl.Hide();
                }
                else
                {
                    Messenger.Broadcast(NotifyTypes.CallReceiveMailPanel);
                }
                PopMessageCtrl.Show(Localization.Get("yjysc"));
            });
        }
    }
}
