/*
 * Registers message-bus listeners that link the TianTi screens to the server. Each "Open…"
 * notification posts a request to a server module. Each "…Echo" notification takes the server's
 * JObject reply and reads its "data" field. If the matching controller's static ctrl is null, it
 * opens the screen with Show; otherwise it updates and refreshes the existing one. Some echoes
 * instead rebroadcast an "Open…" notification, so the screen reloads through the same request
 * path.
 */
using UnityEngine;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TianTiNotify
    {
        //监听器初始化
        public static void Init()
        {

            Messenger.AddListener(NotifyTypes.OpenTianTiWindow, () =>
            {
                // An empty JArray sends the request with no parameters.
                NetWork.Post(Modules.TianTiInfo, new JArray());
            });

			Messenger.AddListener(NotifyTypes.OpenMatchMenuWindow, () =>
            {
                NetWork.Post(Modules.MatchMenuInfo, new JArray());
            });

            Messenger.AddListener<string>(NotifyTypes.OpenTianTiPlayerPartner, (string id) =>
            {
                // Both static fields are set before the request is posted, so they already hold
                // this player's id and the add-friend flag when the reply's view is built.
                OtherFriendModel.sFriendId = id;
                OtherFriendModel.showAddFriendButton = true;
                NetWork.Post(Modules.TianTiPlayerPartnerInfo, new JArray(id));
            });

            Messenger.AddListener<JObject>(NotifyTypes.TianTiInfoEcho, (JObject jn) =>
            {
                // A null ctrl means the screen is not open. The same open-or-refresh pattern is
                // repeated in the echo handlers below.
                TianTiCtrl singleton = CtrlBase<TianTiModel, TianTiCtrl>.ctrl;
                if (singleton == null)
                {
                    // The cast throws InvalidCastException if "data" holds a value other than an
                    // array; a missing "data" key passes null through.
                    TianTiCtrl.Show((JArray)jn["data"]);
                }
                else
                {
                    // UpdateData must run before RefreshView so the view redraws from the new data
                    // rather than the old.
                    singleton.UpdateData((JArray)jn["data"]);
                    singleton.RefreshView();
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.TianTiPlayerPartnerEcho, (JObject jn) =>
            {
                // Cleared on every reply, whether the screen is opened or refreshed, so no fight
                // power from an earlier partner carries over.
                OtherFriendModel.fightPower = string.Empty;
                OtherFriendCtrl singleton = CtrlBase<OtherFriendModel, OtherFriendCtrl>.ctrl;
                if (singleton == null)
                {
                    OtherFriendCtrl.Show((JArray)jn["data"], false);
                }
                else
                {
                    singleton.UpdateData((JArray)jn["data"], false);
                    singleton.RefreshView();
                }
            });

			Messenger.AddListener<JObject>(NotifyTypes.MatchMenuInfoEcho, (JObject jn) =>
            {
                MatchMenuCtrl singleton = CtrlBase<MatchMenuModel, MatchMenuCtrl>.ctrl;
                if (singleton == null)
                {
					MatchMenuCtrl.Show((JArray)jn["data"]);
                }
                else
                {
                    singleton.UpdateData((JArray)jn["data"]);
                    singleton.RefreshView();
                }
            });

			Messenger.AddListener<JObject>(NotifyTypes.ChangeTianTiPlayersEcho, (JObject jn) =>
            {
                TianTiCtrl singleton = CtrlBase<TianTiModel, TianTiCtrl>.ctrl;
                // This reply's payload is not read. If the screen is open, it is reloaded by
                // posting the TianTiInfo request again. If the screen is closed, nothing happens.
                if (singleton != null)
                {
                    Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.TianTiFightEcho, (JObject jn) =>
            {
                TianTiCtrl singleton = CtrlBase<TianTiModel, TianTiCtrl>.ctrl;
                if (singleton != null)
                {
                    // The fight result is passed straight to the open controller and dropped if
                    // the screen is closed.
                    singleton.TianTiFightEcho((JArray)jn["data"]);
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.ResetTianTiCdTimeEcho, (JObject jn) =>
            {
                TianTiCtrl singleton = CtrlBase<TianTiModel, TianTiCtrl>.ctrl;
                if (singleton != null)
                {
                    // Reloads the open screen the same way as after a player change.
                    Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.ResetTianTiFightTimesEcho, (JObject jn) =>
            {
                TianTiCtrl singleton = CtrlBase<TianTiModel, TianTiCtrl>.ctrl;
                if (singleton != null)
                {
                    // Reloads the open screen the same way, after fight times are reset.
                    Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
                }
            });

			Messenger.AddListener<JObject>(NotifyTypes.TianTiRuleInfoEcho, (JObject jn) =>
			{
				TianTiRuleCtrl singleton = CtrlBase<TianTiRuleModel, TianTiRuleCtrl>.ctrl;
				if (singleton == null)
				{
					TianTiRuleCtrl.Show((JArray)jn["data"]);
				}
				else
				{
					singleton.UpdateData((JArray)jn["data"]);
					singleton.RefreshView();
				}
			});

            Messenger.AddListener<JObject>(NotifyTypes.TianTiRankInfoEcho, (JObject jn) =>
            {
                TianTiRankCtrl singleton = CtrlBase<TianTiRankModel, TianTiRankCtrl>.ctrl;
                if (singleton == null)
                {
                    TianTiRankCtrl.Show((JArray)jn["data"]);
                }
                else
                {
                    singleton.UpdateData((JArray)jn["data"]);
                    singleton.RefreshView();
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.TianTiFightReportEcho, (JObject jn) =>
            {
                TianTiReportCtrl singleton = CtrlBase<TianTiReportModel, TianTiReportCtrl>.ctrl;
                if (singleton == null)
                {
                    TianTiReportCtrl.Show((JArray)jn["data"]);
                }
                else
                {
                    singleton.UpdateData((JArray)jn["data"]);
                    singleton.RefreshView();
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.TianTiStoreInfoEcho, (JObject jn) =>
            {
                TianTiStoreCtrl singleton = CtrlBase<TianTiStoreModel, TianTiStoreCtrl>.ctrl;
                if (singleton == null)
                {
                    // Store data arrives one level deeper than in the other replies. For example,
                    // given "data": [[a, b]], the inner array [a, b] is what gets shown.
                    TianTiStoreCtrl.Show((JArray)jn["data"][0]);
                }
                else
                {
                    singleton.UpdateData((JArray)jn["data"][0]);
                    singleton.RefreshView();
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.RefreshTianTiStoreEcho, (JObject jo) =>
            {
                // Rebroadcasting OpenTianTiStore posts a fresh store request. Its reply then goes
                // through the store echo above, whether or not the store is open.
                Messenger.Broadcast(NotifyTypes.OpenTianTiStore);
            });

            Messenger.AddListener<JObject>(NotifyTypes.BuyTianTiStoreItemEcho, (JObject jo) =>
            {
                TianTiStoreCtrl singleton = CtrlBase<TianTiStoreModel, TianTiStoreCtrl>.ctrl;
                if (singleton != null)
                {
                    // The reply payload is ignored; the open controller handles the purchase
                    // itself.
                    singleton.BuyTianTiStoreItemEcho();
                }
            });

            Messenger.AddListener(NotifyTypes.OpenTianTiRankWindow, () =>
            {
                NetWork.Post(Modules.TianTiRankInfo, new JArray());
            });

            Messenger.AddListener(NotifyTypes.OpenTianTiFightReportWindow, () =>
            {
                NetWork.Post(Modules.TianTiFightReport, new JArray());
            });

			Messenger.AddListener(NotifyTypes.OpenTianTiRuleWindow, () =>
			{
				NetWork.Post(Modules.TianTiRuleInfo, new JArray());
			});

			Messenger.AddListener(NotifyTypes.OpenTianTiStore, () =>
			{
                // The payload is an array holding one nested array with the coin resource, shaped
                // like [[TianTiCoin]]. The other requests in this class send an empty array
                // instead.
                NetWork.Post(Modules.TianTiStoreInfo, new JArray() { new JArray(Resource.TianTiCoin) });
			});
        }
    }
}
