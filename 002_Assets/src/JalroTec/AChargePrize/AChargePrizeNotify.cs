/*
 * Wires the accumulated-recharge window to the network. Opening the window posts an info request.
 * The info reply refreshes the window if it is open and creates it otherwise. A claim reply is
 * handed to the open window and dropped when none is open.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class AChargePrizeNotify
    {
        /// <summary>
        /// Global calls this once at startup through reflection. Each extra call would register a
        /// second copy of every handler, because Messenger keeps duplicates.
        /// </summary>
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenAChargePrizeWindow, (delegate
            {
                NetWork.Post(Modules.AChargePrizeInfo, new JArray(), 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.AChargePrizeInfoEcho, (delegate(JObject json)
            {
                if (AChargePrizeCtrl.ctrl != null)
                {
                    AChargePrizeCtrl.ctrl.UpdateData((JArray)json["data"]);
                    AChargePrizeCtrl.ctrl.RefreshView();
                }
                else
                {
                    AChargePrizeCtrl.Show((JArray)json["data"]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.GetAChargePrizeEcho, (delegate(JObject json)
            {
                if (AChargePrizeCtrl.ctrl != null)
                {
                    AChargePrizeCtrl.ctrl.GetAChargePrizeEcho(json);
                }
            }));
        }
    }
}
