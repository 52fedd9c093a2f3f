/*
 * Opens the exchange place by requesting its info and showing the window from the first element of
 * the echo data. An exchange echo is passed to the item currently selected in the open window.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class ExchangeNotify
    {
        public static void Init()
        {
            // 打开兑换所
            Messenger.AddListener(NotifyTypes.OpenExchangePlaceWindow, () =>
            {
                NetWork.Post(Modules.ExchangePlaceInfo, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ExchangePlaceInfoEcho, jn =>
            {
                ExchangePlaceCtrl.Show((JArray)jn["data"][0]);
            });
            // 兑换
            Messenger.AddListener<JObject>(NotifyTypes.ExchangeEcho, jn =>
            {
                ExchangePlaceCtrl ctrl = ExchangePlaceCtrl.ctrl;
                // If the window is closed or nothing is selected, the echo is ignored.
                if (ctrl != null && ctrl.selectedItem != null)
                {
                    ctrl.selectedItem.ExchangeEcho();
                }
            });
        }
    }
}
