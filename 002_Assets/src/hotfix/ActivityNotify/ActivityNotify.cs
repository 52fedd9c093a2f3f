/*
 * Connects UI requests for activity-style windows (activity list, month VIP, ten-chance activity,
 * sign-in, recharge prize, boards, invitations, sharing, questions, milestones) to server round
 * trips through the Messenger event bus. Init registers listeners in pairs: a request notification
 * calls NetWork.Post for a module, and the matching Echo notification receives the reply as a
 * JObject whose "data" array goes to a panel controller's Show. Some windows are instead refreshed
 * in place through UpdateData and RefreshView. Several echoes broadcast another request
 * notification, so closing a result panel re-requests fresh data. Listeners exist only after Init
 * has run.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Holds no instance state; the constructor does nothing, and all behaviour comes from the
    /// static Init.
    /// </summary>
    public class ActivityNotify
    {
        public ActivityNotify()
        {

        }

        /// <summary>
        /// Registers every listener. Request handlers post an empty JArray unless they forward a
        /// parameter. Every post passes 1.0f and null as its last two arguments.
        /// </summary>
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenActivityListWindow,
               delegate()
               {
                   NetWork.Post(Modules.ActivityListInfo, new JArray(), 1.0f, null);
               });

            Messenger.AddListener<JObject>(NotifyTypes.ActivityListEcho,
                delegate(JObject jn)
                {
                    // The list is shown only when no controller exists yet; an echo that arrives
                    // while the window is open is ignored, so the open window keeps its old data.
                    if (ActivityListCtrl.ctrl == null)
                    {
                        ActivityListCtrl.Show((JArray)jn["data"]);
                    }
                });
            Messenger.AddListener(NotifyTypes.OpenMonthVIPWindow,
                delegate()
                {
                    NetWork.Post(Modules.MonthVIPInfo, new JArray(), 1.0f, null);
                });
            Messenger.AddListener(NotifyTypes.OpenTenChanceActivityWindow,
                delegate()
                {
                    NetWork.Post(Modules.TenChanceActivityInfo, new JArray(), 1.0f, null);
                });

            Messenger.AddListener<JObject>(NotifyTypes.MonthVIPEcho,
                delegate(JObject jn)
                {
                    // Unlike the activity list, a reply for an already open month VIP window
                    // replaces that window's data and redraws it instead of opening a second
                    // window.
                    var win = CtrlBase<MonthVipModel, MonthVIPCtrl>.ctrl;
                    if (win == null)
                    {
                        MonthVIPCtrl.Show((JArray)jn["data"]);
                    }
                    else
                    {
                        win.UpdateData((JArray)jn["data"]);
                        win.RefreshView();
                    }
                });

            Messenger.AddListener<JObject>(NotifyTypes.TenChanceActivityInfoEcho,
               delegate (JObject jn)
               {
                   var win = CtrlBase<TenChanceActivityModel, TenChanceActivityCtrl>.ctrl;
                   // Same open-or-refresh pattern as the month VIP echo, keyed on the ten-chance
                   // controller.
                   if (win == null)
                   {
                       TenChanceActivityCtrl.Show((JArray)jn["data"]);
                   }
                   else
                   {
                       win.UpdateData((JArray)jn["data"]);
                       win.RefreshView();
                   }
               });
            Messenger.AddListener<JObject>(NotifyTypes.GetTenChanceActivityPrizeEcho, delegate (JObject jn)
             {
                 var win = CtrlBase<TenChanceActivityModel, TenChanceActivityCtrl>.ctrl;
                 // A prize reply is dropped when the ten-chance window is no longer open.
                 if (win != null)
                 {
                     win.GetTenChanceActivityPrizeEcho(jn);
                 }
             });

            Messenger.AddListener<JObject>(NotifyTypes.GetMonthVIPDailyPrizeEcho,
                delegate(JObject jn)
                {
                    CtrlBase<MonthVipModel, MonthVIPCtrl>.ctrl.GetMonthVIPDailyPrizeEcho();
                });

            Messenger.AddListener<bool>(NotifyTypes.RechargeCompleted,
                delegate (bool successFlag)
                {
                    // A single recharge result can reach two panels: the open month VIP window
                    // gets the success flag directly, and an open recharge panel is told to reload
                    // its data.
                    var win = CtrlBase<MonthVipModel, MonthVIPCtrl>.ctrl;
                    if (win != null)
                    {
                        win.RechargeCompleted(successFlag);
                    }
                    if (CtrlBase<ModelBase, RechargePanelCtrl>.ctrl != null)
                    {
                        Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
                    }
                });
            Messenger.AddListener(NotifyTypes.OpenSignInWindow,
                delegate ()
                {
                    // The sign-in window is opened only by the reply to this post, from the
                    // SignInInfoEcho handler.
                    NetWork.Post(Modules.SignInInfo, new JArray(), 1.0f, null);
                });

            Messenger.AddListener<JObject>(NotifyTypes.SignInInfoEcho,
                delegate (JObject jn)
                {
                    SignInCtrl.Show((JArray)jn["data"]);
                });

            Messenger.AddListener<JObject>(NotifyTypes.SignInEcho,
                delegate (JObject jn)
                {
                    CtrlBase<Game.SignInModel, Game.SignInCtrl>.ctrl.SignInEcho();
                });

            Messenger.AddListener<int>(NotifyTypes.OpenPropWindow,
            delegate (int propId)
            {
                // The id is sent as a one-element JArray, so the request payload is [propId].
                NetWork.Post(Modules.PropInfo, new JArray(propId), 1.0f, null);
            });

            Messenger.AddListener<int>(NotifyTypes.OpenResourceItemWindow,
            delegate (int resourceType)
            {
                NetWork.Post(Modules.ResourceItemDetail, new JArray(resourceType), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.PropInfoEcho,
            delegate (JObject jn)
            {
                // Takes the first row of the reply. Its index 1 is the icon, 2 the name and 3 the
                // description; index 0 is not read here. Quality is always sent as the string "1".
                var data = jn["data"][0];
                Messenger.Broadcast(NotifyTypes.CallItemInfoPanel, new JObject() {
                    { "quality", 1.ToString()},
                    { "iconId", (string)data[1]},
                    { "name", (string)data[2]},
                    { "desc", (string)data[3]}
                });
            });

            Messenger.AddListener<JObject>(NotifyTypes.ResourceItemDetailEcho,
            delegate (JObject jn)
            {
                // Resource rows use a different layout from prop rows: index 0 is the icon, 1 the
                // name and 3 the description, and index 2 is skipped. For a row [a, b, c, d], the
                // panel gets iconId a, name b and desc d.
                var data = jn["data"][0];
                Messenger.Broadcast(NotifyTypes.CallItemInfoPanel, new JObject() {
                    { "quality", 1.ToString()},
                    { "iconId", (string)data[0]},
                    { "name", (string)data[1]},
                    { "desc", (string)data[3]}
                });
            });

            Messenger.AddListener(NotifyTypes.OpenRechargePrizeWindow,
                delegate () {
                // The payload is a two-element array: an empty array and a JArray holding the
                // single value 6, giving [[], [6]].
                NetWork.Post(Modules.MutiRechargePrizeInfo, new JArray() { new JArray(), new JArray(6)}, 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.MutiRechargePrizeInfoEcho,
                delegate (JObject jn) {
                    RechargePrizeCtrl.Show((JArray)jn["data"]);
                });

            Messenger.AddListener<JObject>(NotifyTypes.GetRechargePrizeEcho,
            delegate (JObject jn)
            {
                CtrlBase<RechargePrizeModel, RechargePrizeCtrl>.ctrl.RechargePrizeEcho();
            });

            Messenger.AddListener<bool>(NotifyTypes.OpenInnerBoardWindow,
            delegate (bool showMessageWhenNoInfo)
            {
                // The flag is forwarded to the server as [showMessageWhenNoInfo]. Any use of it
                // comes back through the reply and is not read here.
                NetWork.Post(Modules.InnerBoardInfo, new JArray(showMessageWhenNoInfo), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.InnerBoardInfoEcho,
            delegate (JObject jn)
            {
                InnerBoardCtrl.Show((JArray)jn["data"]);
            });

            Messenger.AddListener(NotifyTypes.CallNewGuyRewardsPanelData, delegate ()
                {
                NetWork.Post(Modules.CallNewGuyRewardsData, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallNewGuyRewardsPanelDataEcho, delegate (JObject obj)
            {
                NewGuyRewardsPanelCtrl.Show((JArray)obj["data"]);
            });

            Messenger.AddListener<JObject>(NotifyTypes.ReceiveNewGuyRewardEcho, delegate (JObject obj)
            {
                // After a reward is claimed, the panel data is requested again. This triggers
                // CallNewGuyRewardsPanelDataEcho, which calls Show again with the updated list.
                Messenger.Broadcast(NotifyTypes.CallNewGuyRewardsPanelData);
            });

            Messenger.AddListener(NotifyTypes.GetRetroactiveData, delegate ()
            {
                NetWork.Post(Modules.GetRetroactiveData, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.GetRetroactiveDataEcho, delegate (JObject obj)
            {
                RetroactivePanelCtrl.Show((JArray)obj["data"]);
            });

            Messenger.AddListener<JObject>(NotifyTypes.StartRetroactiveEcho, delegate (JObject obj)
            {
                // The retroactive panel is hidden first, then OpenSignInWindow posts SignInInfo.
                // The sign-in window therefore reopens with data that includes the retroactive
                // result.
                RetroactivePanelCtrl.Hide();
                Messenger.Broadcast(NotifyTypes.OpenSignInWindow);
            });

            Messenger.AddListener(NotifyTypes.CallInvitationListPanel, delegate ()
            {
                NetWork.Post(Modules.CallInvitationListData, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallInvitationListPanelEcho, delegate (JObject obj)
            {
                InvitationListPanelCtrl.Show((JArray)obj["data"]);
            });

            Messenger.AddListener(NotifyTypes.CallInvitedFirendPanel, delegate ()
            {
                NetWork.Post(Modules.CallInvitedFirendData, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallInvitedFirendPanelEcho, delegate (JObject obj)
            {
                InvitedFirendPanelCtrl.Show((JArray)obj["data"]);
            });

            Messenger.AddListener<JObject>(NotifyTypes.ReceiveInvitationEcho, delegate (JObject obj)
            {
                JArray data = (JArray)obj["data"];
                // The first element of the reply is inserted into the localized format string
                // through string.Format.
                AlertCtrl.Show(string.Format(Localization.Get("jshyyq"), data[0].ToString()), null, string.Empty);
                InvitationListPanelCtrl.MakeSetGotCode(true);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ReceiveInvitationRewardEcho, delegate (JObject obj)
            {
                PopMessageCtrl.Show(Localization.Get("jllqcg"));
                // After a successful claim, the invitation list is re-requested and a heartbeat
                // request is posted as well.
                Messenger.Broadcast(NotifyTypes.CallInvitationListPanel);
                 NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f, null);
            });

            Messenger.AddListener(NotifyTypes.StartShareToWeiXin, delegate ()
            {
                NetWork.Post(Modules.StartShareToWeiXin, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.StartShareToWeiXinEcho, delegate (JObject obj)
            {
                JArray data = (JArray)obj["data"];
                // The flag is stored on the model before it is used, so other code can read
                // whether today's shared reward was already received.
                ActivityListModel.ReceivedSharedRewardToday = (bool)data[0];
                if (ActivityListModel.ReceivedSharedRewardToday)
                {
                    // When the flag is true, the server message in data[1] is shown first. The
                    // share content is sent only from the alert's callback. Both branches
                    // broadcast WeiXinSendLinkContent with true, and they differ only in whether
                    // the alert comes first.
                    AlertCtrl.Show(data[1].ToString(), delegate () { Messenger.Broadcast(NotifyTypes.WeiXinSendLinkContent, true); }, string.Empty);
                }
                else
                {
                    Messenger.Broadcast(NotifyTypes.WeiXinSendLinkContent, true);
                }
            });
            Messenger.AddListener(NotifyTypes.CallAnswerQuestionWindow, delegate ()
            {
                NetWork.Post(Modules.CallAnswerQuestionData, new JArray(), 1.0f, null);
            });

            Messenger.AddListener<JObject>(NotifyTypes.CallAnswerQuestionWindowEcho, delegate (JObject obj)
            {
                AnswerQuestionCtrl.Show((JArray)obj["data"]);
            });

            Messenger.AddListener<JObject>(NotifyTypes.StartAnswerQuestionEcho, delegate (JObject obj)
            {
                JArray data = (JArray)obj["data"];
                // A non-empty reply carries a reward array at index 0, which is shown before the
                // question window is re-requested. An empty reply re-requests the window at once.
                // Either way the window reloads.
                if (data.Count > 0)
                {
                    var rewards = ((JArray)data[0]);
                    ReceiveRewardsPanelCtrl.Show(string.Empty, Localization.Get("answerdesc1"), rewards, delegate () {
                        Messenger.Broadcast(NotifyTypes.CallAnswerQuestionWindow);
                    });
                }
                else
                {
                    Messenger.Broadcast(NotifyTypes.CallAnswerQuestionWindow);
                }
            });


             Messenger.AddListener(NotifyTypes.CallAdventureInmilestonePanel, delegate ()
            {
                NetWork.Post(Modules.CallAdventureInmilestoneData, new JArray(), 1.0f, null);
            });

             Messenger.AddListener<JObject>(NotifyTypes.CallAdventureInmilestonePanelEcho, delegate (JObject obj)
             {
                 AdventureInmilestonePanelCtrl.Show((JArray)obj["data"]);
             });

            Messenger.AddListener<JObject>(NotifyTypes.ReceiveAdventureInmilestoneRewardsEcho, delegate (JObject obj)
            {
                // The rewards are read from the first element of "data" and cast to JArray. When
                // the rewards panel's callback runs, the milestone panel data is requested again,
                // so it reflects the claimed state.
                ReceiveRewardsPanelCtrl.Show(string.Empty, Localization.Get("hdjl"), (JArray)obj["data"][0], delegate ()
                {
                    Messenger.Broadcast(NotifyTypes.CallAdventureInmilestonePanel);
                });
            });
        }
    }
}
