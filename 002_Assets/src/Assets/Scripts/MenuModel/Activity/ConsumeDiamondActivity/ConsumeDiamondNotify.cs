/*
 * Registers three Messenger listeners for the consume-diamond activity. Opening the window posts
 * an info request. The info echo refreshes an open window or shows a new one. The prize echo
 * reaches the window only when it is open and is dropped otherwise. Init must run before these
 * notifications are broadcast.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class ConsumeDiamondNotify
    {
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenConsumeDiamondWindow, (delegate
            {
                NetWork.Post(Modules.ConsumeDiamondInfo, new JArray() { new JArray(2) }, 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ConsumeDiamondInfoEcho, (delegate(JObject json)
            {
                // The payload is the first element of the response's data array, cast to JArray.
                JArray data = (JArray)json["data"][0];
                if (CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.ctrl != null)
                {
                    CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.ctrl.UpdateData(data);
                    CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.ctrl.RefreshView();
                }
                else
                {
                    ConsumeDiamondCtrl.Show(data);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.GetConsumeDiamondPrizeEcho, (delegate(JObject json)
            {
                if (CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.ctrl != null)
                {
                    CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.ctrl.GetConsumeDiamondPrizeEcho(json);
                }
            }));
        }
    }
}
