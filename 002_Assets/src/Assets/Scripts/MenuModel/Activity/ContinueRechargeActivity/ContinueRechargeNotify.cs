/*
 * Wires the continuous-recharge window to the server through Messenger. Opening the window posts
 * an info request. The info echo refreshes an open window with UpdateData and then RefreshView, or
 * creates the window with Show when none is open. The prize echo is handed to the open window.
 * Init must run before these notifications are broadcast.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class ContinueRechargeNotify
    {
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenContinueRechargeWindow, (delegate
            {
                NetWork.Post(Modules.ContinueRechargeInfo, new JArray(), 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ContinueRechargeInfoEcho, (delegate(JObject json)
            {
                if (CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.ctrl != null)
                {
                    CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.ctrl.UpdateData((JArray)json["data"]);
                    CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.ctrl.RefreshView();
                }
                else
                {
                    ContinueRechargeCtrl.Show((JArray)json["data"]);
                }
            }));
            // Prize echoes that arrive while the window is closed are dropped.
            Messenger.AddListener<JObject>(NotifyTypes.GetContinueRechargePrizeEcho, (delegate(JObject json)
            {
                if (CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.ctrl != null)
                {
                    CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.ctrl.GetContinueRechargePrizeEcho(json);
                }
            }));
        }
    }
}
