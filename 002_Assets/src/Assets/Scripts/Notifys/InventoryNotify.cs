/*
 * Connects the inventory window to server requests and echoes. Opening the window posts the prop
 * type as an int, and the info echo refreshes an existing window or creates one. Selling goes
 * through a confirm dialog: its callback records the chosen count on the window model and posts
 * the sale. The sell echo then chooses a batch or single-item update from that recorded count. The
 * use and sell-all echoes update an open window, and a use also broadcasts a scene refresh.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class InventoryNotify
    {
        public static void Init()
        {
            // 打开仓库背包窗口
            Messenger.AddListener<PropType>(NotifyTypes.OpenInventoryWindow, (type) =>
            {
                NetWork.Post(Modules.InventoryInfo, new JArray((int)type), 1f, null, false);
            });
            // 仓库背包信息返回
            Messenger.AddListener<JObject>(NotifyTypes.InventoryInfoEcho, jn =>
            {
                InventoryCtrl ctrl = InventoryCtrl.ctrl;

                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    InventoryCtrl.Show((JArray)jn["data"]);
                }
            });
            // 打开出售确认弹窗
            Messenger.AddListener<int,int>(NotifyTypes.OpenSellConfirmWindow, (itemId, goodsNumber) =>
            {
                // The dialog calls back with the chosen quantity. Zero shows a red localized pop
                // message and posts nothing; any other number is recorded and sent with the item
                // id.
                System.Action<int> cb = num =>
                {
                    if (num == 0)
                    {
                        PopMessageCtrl.Show(Localization.Get("csygy"), "FF0000");
                    }
                    else
                    {
                        // 此次我要批量出售几件
                        InventoryCtrl.ctrl.model.iBatchNumberToSell = num;
                        NetWork.Post(Modules.SellProp, new JArray(itemId,num), 1f, null, false);
                    }
                };
                // goodsNumber is passed to the dialog together with the callback and a
                // localization key.
                SellConfirmCtrl.Show(goodsNumber, cb, string.Empty, "piliangchushou", null);
                
            });
            // 出售物品
            Messenger.AddListener<JObject>(NotifyTypes.SellPropEcho, jn =>
            {
                // A count above zero, set by the confirm callback, selects the batch update; zero
                // or less falls back to a single-item update with a quantity of 1.
                if (InventoryCtrl.ctrl.model.iBatchNumberToSell > 0)
                {
                    InventoryCtrl.ctrl.BatchSellPropUpdate();
                }
                else
                {
                    InventoryCtrl.ctrl.SellPropUpdate(1);
                }
            });
            // 使用物品
            Messenger.AddListener<JObject>(NotifyTypes.UsePropEcho, jn =>
            {
                if (InventoryCtrl.ctrl!=null)
                {
                    InventoryCtrl.ctrl.UsePropUpdate((JArray)jn["data"]);
                    // The scene refresh is broadcast only when the inventory window exists, and
                    // only after its update has run.
                    Messenger.Broadcast(NotifyTypes.RefreshCurrentScene);
                }
            });
            // 全部出售物品
            Messenger.AddListener<JObject>(NotifyTypes.SellAllPropEcho, jn =>
            {
                if (InventoryCtrl.ctrl != null)
                {
                    InventoryCtrl.ctrl.SellAllPropUpdate();
                }
            });
        }
    }
}
