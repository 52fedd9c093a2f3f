/*
 * Drives the rated battle panels: request notifications post to server modules, and each echo
 * shows its panel with the reply's "data" array. Starting a battle opens the battle window with
 * handler as its end callback. Buying keys, resetting and battle end all rebroadcast
 * CallRatedBattleEntranceData, so the entrance data is requested again.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class RatedBattleNotify
    {
        /// <summary>
        /// Callback given to the battle window; winFlag is not read, so a win or a loss both
        /// refetch entrance data first and then player info.
        /// </summary>
        private static void handler(bool winFlag)
        {
            Messenger.Broadcast(NotifyTypes.CallRatedBattleEntranceData);

            Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
        }

        public static void Init()
        {
            // 获取竞技场入口信息
            Messenger.AddListener(NotifyTypes.CallRatedBattleEntranceData, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.CallRatedBattleEntranceData, new JArray());
            });

            Messenger.AddListener(NotifyTypes.CallRatedBattleRegisterPanel, () =>
            {
                // Posts the same module as CallRatedBattleEntranceData, with an empty argument
                // array.
                NetWork.Post(Modules.CallRatedBattleEntranceData, new JArray());
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallRatedBattleRegisterPanelEcho, (obj) =>
            {
                RatedBattleRegisterPanelCtrl.Show(obj["data"] as JArray);
            });

            Messenger.AddListener(NotifyTypes.CallRatedBattleRankMainPanel, () =>
            {
                // No server call: the echo is raised at once with an empty JObject, so obj["data"]
                // in the next listener is null and the panel receives null.
                Messenger.Broadcast(NotifyTypes.CallRatedBattleRankMainPanelEcho, new JObject());
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallRatedBattleRankMainPanelEcho, (obj) =>
            {
                RatedBattleRankMainPanelCtrl.Show(obj["data"] as JArray);
            });

            Messenger.AddListener(NotifyTypes.CallRatedBattleMasterRankPanel, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.CallRatedBattleMasterRankData, new JArray());
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallRatedBattleMasterRankPanelEcho, (obj) =>
            {
                RatedBattleMasterRankPanelCtrl.Show(obj["data"] as JArray);
            });

            Messenger.AddListener(NotifyTypes.CallRatedBattleHelpPanel, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.CallRatedBattleHelpData, new JArray());
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallRatedBattleHelpPanelEcho, (obj) =>
            {
                RatedBattleHelpPanelCtrl.Show(obj["data"] as JArray);
            });

            // 发起竞技场战斗
            Messenger.AddListener(NotifyTypes.StartRatedBattle, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.StartRatedBattle, new JArray());
            });

            Messenger.AddListener<JObject>(NotifyTypes.StartRatedBattleEcho, (obj) =>
            {
                JArray data = obj["data"] as JArray;

                // Empty data opens no battle; otherwise the first element, cast with as (null if
                // it is not an array), is the battle payload.
                if (data.Count > 0)
                    Messenger.Broadcast(NotifyTypes.OpenBattleWindow, data[0] as JArray, new System.Action<bool>(handler));
            });

            Messenger.AddListener<int>(NotifyTypes.BuyRateBattleKey, (count) =>
            {
                // The number of keys to buy is sent as the only argument.
                NetWork.Post(Modules.BuyRateBattleKey, new JArray(count));
            });

            Messenger.AddListener<JObject>(NotifyTypes.BuyRateBattleKeyEcho, (obj) =>
            {
                Messenger.Broadcast(NotifyTypes.CallRatedBattleEntranceData);
            });

            Messenger.AddListener(NotifyTypes.ResetRateBattle, () =>
            {
                // Hides the three sub-panels before entrance data is requested again.
                RatedBattleHelpPanelCtrl.Hide();
                RatedBattleMasterRankPanelCtrl.Hide();
                RatedBattleRankMainPanelCtrl.Hide();

                Messenger.Broadcast(NotifyTypes.CallRatedBattleEntranceData);
            });
        }
    }
}
