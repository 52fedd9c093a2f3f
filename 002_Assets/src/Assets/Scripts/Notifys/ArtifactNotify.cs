/*
 * Registers Messenger listeners that pair each artifact window's open notification with a server
 * request, and each echo with a window update. Open notifications post the sort order, category or
 * artifact id as a one-element JArray. List and upgrade echoes refresh the window in place when
 * its static ctrl exists, and otherwise create the window from the echo data. Action echoes for
 * upgrade, arm and transform are forwarded only to a window that is open. The unarmed list also
 * needs the hero id and slot stored before its request goes out.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class ArtifactNotify
    {
        public static void Init()
        {
            // 神器英雄列表（0全部，1-5排序）
            Messenger.AddListener<int>(NotifyTypes.OpenArtifactHeroListWindow, type =>
            {
                // new JArray(type) wraps the value, so type 3 is sent as [3].
                NetWork.Post(Modules.ArtifactHeroList, new JArray(type), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ArtifactHeroListEcho, jn =>
            {
                // An open window gets UpdateData and then RefreshView; otherwise Show builds the
                // window from the same data.
                ArtifactHeroListCtrl ctrl = ArtifactHeroListCtrl.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    ArtifactHeroListCtrl.Show((JArray)jn["data"]);
                }
            });
            // 神器升级
            Messenger.AddListener<int>(NotifyTypes.OpenArtifactUpgradeWindow, id =>
            {
                NetWork.Post(Modules.ArtifactUpgradeInfo, new JArray(id), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ArtifactUpgradeInfoEcho, jn =>
            {
                UpgradeArtifactCtrl ctrl = UpgradeArtifactCtrl.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    UpgradeArtifactCtrl.Show((JArray)jn["data"]);
                }
            });
            Messenger.AddListener<JObject>(NotifyTypes.ArtifactUpgradeEcho, jn =>
            {
                if (UpgradeArtifactCtrl.ctrl != null)
                {
                    UpgradeArtifactCtrl.ctrl.ArtifactUpgradeEcho();
                }
            });
            // 未佩戴的神器：[分类, [英雄id, 位置]]
            Messenger.AddListener<int, JArray>(NotifyTypes.OpenUnArmedArtifactListWindow, (type, slot) =>
            {
                // The request carries only the category, so the target hero id and slot index are
                // kept in static fields on UnArmedArtifactListCtrl. slot must hold at least two
                // elements.
                UnArmedArtifactListCtrl.iHeroId = (int)slot[0];
                UnArmedArtifactListCtrl.iIndex = (int)slot[1];
                // This payload is nested one level deeper than the other requests: type 2 goes out
                // as [[2]].
                NetWork.Post(Modules.UnArmedArtifactList, new JArray { new JArray(type) }, 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.UnArmedArtifactListEcho, jn =>
            {
                UnArmedArtifactListCtrl ctrl = UnArmedArtifactListCtrl.ctrl;
                if (ctrl != null)
                {
                    // Unlike the other list echoes, the list here is data[0], not data itself.
                    ctrl.UpdateData((JArray)jn["data"][0]);
                    ctrl.RefreshView();
                }
                else
                {
                    UnArmedArtifactListCtrl.Show((JArray)jn["data"][0]);
                }
            });
            Messenger.AddListener<JObject>(NotifyTypes.ArmArtifactEcho, jn =>
            {
                if (UnArmedArtifactListCtrl.ctrl != null)
                {
                    UnArmedArtifactListCtrl.ctrl.ArmArtifactEcho();
                }
            });
            // 已拥有的神器（0默认，1-6排序）
            Messenger.AddListener<int>(NotifyTypes.OpenArtifactListWindow, order =>
            {
                NetWork.Post(Modules.ArtifactList, new JArray(order), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ArtifactListEcho, jn =>
            {
                ArtifactListCtrl ctrl = ArtifactListCtrl.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    ArtifactListCtrl.Show((JArray)jn["data"]);
                }
            });
            Messenger.AddListener<JObject>(NotifyTypes.TranformArtifactEcho, jn =>
            {
                if (ArtifactListCtrl.ctrl != null)
                {
                    ArtifactListCtrl.ctrl.TranformArtifactEcho();
                }
            });
            Messenger.AddListener<JObject>(NotifyTypes.BatchTransformArtifactsEcho, jn =>
            {
                if (ArtifactListCtrl.ctrl != null)
                {
                    // After a batch transform, the list is re-requested by broadcasting the open
                    // notification with the window's current order. The view then reloads through
                    // the ArtifactListEcho listener above.
                    Messenger.Broadcast<int>(NotifyTypes.OpenArtifactListWindow, ArtifactListCtrl.ctrl.GetOrder());
                }
            });
            // 神器转盘：购买、转动、兑换、领取都返回转盘数据
            Messenger.AddListener(NotifyTypes.CallArtifactTurntablePanel, () =>
            {
                NetWork.Post(Modules.CallArtifactTurntableData, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.CallArtifactTurntablePanelEcho, jn =>
            {
                // Show is called on every echo, whether or not the panel is already open.
                ArtifactTurntablePanelCtrl.Show((JArray)jn["data"]);
            });
            Messenger.AddListener<JObject>(NotifyTypes.StartArtifactTurntableEcho, jn =>
            {
                // A HeartBeatModule post is made before the updated turntable data is shown.
                NetWork.Post(Modules.HeartBeatModule, new JArray());
                ArtifactTurntablePanelCtrl.Show((JArray)jn["data"]);
            });
        }
    }
}
