/*
 * Connects the diamond recharge window to the server through the messenger. Opening the window
 * posts an info request. The info echo refreshes a controller that is already live, or else opens
 * the window with the returned data. Prize echoes reach the controller only while one exists. Init
 * has to run before any of these notifications are broadcast, because the listeners are registered
 * there.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class DiamondRechargeNotify
    {
        public DiamondRechargeNotify()
        {
        }
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenDiamondRechargeWindow, (delegate
            {
                // JArray(object) adds its argument as content, so the request body is the
                // one-element array [1], not an empty array.
                NetWork.Post(Modules.DiamondRechargeInfo, new JArray(1), 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.DiamondRechargeInfoEcho, (delegate(JObject json)
            {
                // A non-null static ctrl is taken to mean the window is already open, so the data
                // is pushed into it and redrawn instead of showing a second window.
                if (CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.ctrl != null)
                {
                    CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.ctrl.UpdateData((JArray)json["data"]);
                    CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.ctrl.RefreshView();
                }
                else
                {
                    DiamondRechargeCtrl.Show((JArray)json["data"]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.GetDiamondRechargePrizeEcho, (delegate(JObject json)
            {
                if (CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.ctrl != null)
                {
                    // If the window has closed before the prize echo arrives, the echo is dropped
                    // silently.
                    CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.ctrl.GetDiamondRechargePrizeEcho(json);
                }
            }));
        }
    }
}
