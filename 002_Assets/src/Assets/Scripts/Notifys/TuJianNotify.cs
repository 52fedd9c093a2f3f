/*
 * Connects the compendium window, its prize window and the description window to server echoes;
 * each echo shows its window with the echo data. The tab to show first is stored in TuJianModel
 * before the request, because the request payload itself is empty.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class TuJianNotify
    {
        public static void Init()
        {
            // 打开图鉴，先显示指定的页签
            Messenger.AddListener<TuJianModel.Tabs>(NotifyTypes.OpenTuJianWindow, tab =>
            {
                TuJianModel.firstTabToShow = tab;
                NetWork.Post(Modules.TuJianInfo, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.TuJianEcho, jn =>
            {
                TuJianCtrl.Show((JArray)jn["data"]);
            });
            // 图鉴奖励
            Messenger.AddListener<JObject>(NotifyTypes.TuJianPrizeInfoEcho, jn =>
            {
                TuJianPrizeCtrl.Show((JArray)jn["data"]);
            });
            Messenger.AddListener<JObject>(NotifyTypes.GetTuJianPrizeEcho, jn =>
            {
                if (TuJianPrizeCtrl.ctrl != null)
                {
                    // The prize window is told only when it is open, but the HeartBeatModule post
                    // below runs for every prize echo.
                    TuJianPrizeCtrl.ctrl.GetTuJianPrizeEcho();
                }
                NetWork.Post(Modules.HeartBeatModule, new JArray());
            });
            // 二次铸魂说明
            Messenger.AddListener<JObject>(NotifyTypes.CallSecondZhuHunDescEcho, jn =>
            {
                SecondZhuHunDescCtrl.Show((JArray)jn["data"]);
            });
        }
    }
}
