
/*
 * Connects the family screens to the server over the Messenger notification bus. The static Init
 * registers one anonymous listener per notification type, and the class keeps no state of its own.
 * Most features come in pairs: a request listener calls NetWork.Post with a Modules entry and a
 * JArray of arguments, and an Echo listener takes a JObject, reads its "data" array and hands it
 * to a panel controller. Several echo handlers refresh other screens by broadcasting request
 * notifications again, so one reply can lead to more posts. Open panels are found through the
 * static CtrlBase<TModel, TCtrl>.ctrl reference and updated in place; closed ones are opened with
 * Show.
 */
using Newtonsoft.Json.Linq;

using System;

using UnityEngine;

namespace Game
{
    /// <summary>
    /// Has no fields; all behaviour lives in the listeners Init registers, and those capture
    /// nothing but their own parameters.
    /// </summary>
    class FamilyNotify
    {
        /// <summary>
        /// The constructor does nothing, and Init is static, so creating an instance registers no
        /// listeners.
        /// </summary>
        public FamilyNotify()
        { 
        }

        /// <summary>
        /// Only registers listeners and sends nothing itself; a handler posts or touches UI only
        /// when its notification is broadcast after Init has run. Every NetWork.Post call here
        /// passes the same trailing arguments 1f, null, false.
        /// </summary>
        public static void Init()
        {
            #region 请求家族数据
            // Posts an empty argument array. The create, join, leave and edit echo handlers below
            // broadcast this notification again to reload the family panel data after a change.
            Messenger.AddListener(NotifyTypes.CallFamilyPanelData,
                delegate()
                {
                    NetWork.Post(
                       Modules.CallFamilyPanelData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 家族数据返回
            // Passes the reply's "data" array straight to the apply-family panel; if the JObject
            // has no "data" key, the indexer yields null and the cast passes null on.
            Messenger.AddListener<JObject>(NotifyTypes.CallApplyFamilyPanelDataEcho,
                delegate(JObject obj)
                {
                    ApplyFamilyPanelCtrl.Show((JArray)obj["data"]);
                }
                );
            #endregion
            #region 弹出创建家族框
            // The int is the diamond cost. It is only formatted into the localized confirmation
            // text through string.Format and is never posted.
            Messenger.AddListener<int>(NotifyTypes.CreateNewFamily,
                delegate(int diamond)
                {
                    
                    // Creating takes two dialogs: the confirm dialog's delegate opens a name
                    // prompt, and only the prompt's dOkCallback posts. Leaving either dialog
                    // another way sends nothing, because the post exists only inside those nested
                    // delegates.
                    ConfirmCtrl.Show(Localization.Get("cjjz"),
                        string.Format(Localization.Get("qrhf"),diamond),
                        delegate()
                        {
                            PromptCtrl.Show(new PromptModel()
                            {
                                sMsg=Localization.Get("srjzmc"),
                                sPlaceHolder=Localization.Get("jzbycg"),
                                sTitle=Localization.Get("cjjz"),
                                dOkCallback=delegate(string sys)
                                {
                                    // The typed name is the only element of the argument array and
                                    // is posted as entered, with no empty or length check here.
                                    NetWork.Post(
                                        Modules.CreateNewFamily,
                                        new JArray(sys),
                                        1f, null, false
                                        );
                                }
                            });
                        }
                        ,null,null,"chuangjian");
                }
                );
            #endregion
            #region 创建家族返回
            // The reply's content is not read; the family panel data is re-requested first and the
            // apply panel is hidden afterwards.
            Messenger.AddListener<JObject>(NotifyTypes.CreateNewFamilyEcho,
                delegate(JObject obj)
                {
                    Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
                    ApplyFamilyPanelCtrl.Hide();
                }
                );
            #endregion
            #region 弹出搜索界面
            // Opens the search panel locally with the diamond value; nothing is posted until
            // SearchFamily is broadcast.
            Messenger.AddListener<int>(NotifyTypes.ShowSearchFamilyPanel,
                delegate(int diamond)
                {
                    SearchFamilyPanelCtrl.Show(diamond); 
                }
                );
            #endregion
            #region 搜索家族
            Messenger.AddListener<string>(NotifyTypes.SearchFamily,
                delegate(string name)
                {
                    // Posts the search text as the single argument.
                    NetWork.Post(
                        Modules.SearchFamily,
                        new JArray(name),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 搜索家族返回
            Messenger.AddListener<JObject>(NotifyTypes.SearchFamilyEcho,
                delegate(JObject obj)
                {
                    // Results go to Searched instead of Show, so they are handed to the search
                    // panel opened by ShowSearchFamilyPanel.
                    SearchFamilyPanelCtrl.Searched((JArray)obj["data"]);
                }
                );
            #endregion
            #region 打开家族主界面
            Messenger.AddListener<JObject>(NotifyTypes.CallFamilyMainPanelDataEcho, delegate(JObject obj)
            {
                // Receives main-panel data and passes the "data" array to the main panel's Show.
                FamilyMainPanelCtrl.Show((JArray)obj["data"]);
            });
            #endregion
            #region 获取家族成员列表
            // Posts an empty argument array; the echo below hands the member list to the members
            // panel.
            Messenger.AddListener(NotifyTypes.CallFamilyMembersData,
                delegate()
                {
                    NetWork.Post(
                        Modules.CallFamilyMembersData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 成员列表返回
            Messenger.AddListener<JObject>(NotifyTypes.CallFamilyMembersDataEcho, delegate(JObject obj)
            {
                FamilyMembersPanelCtrl.Show((JArray)obj["data"]);
            });
            #endregion
            #region 获取家族成员管理界面数据
            // The fire and vice-leader echo handlers broadcast this request again to reload the
            // management data.
            Messenger.AddListener(NotifyTypes.CallFamilyMembersManageData,
                delegate()
                {
                    NetWork.Post(
                        Modules.CallFamilyMembersManageData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 成员管理数据返回
            Messenger.AddListener<JObject>(NotifyTypes.CallFamilyMembersManageDataEcho, delegate(JObject obj)
            {
                FamilyMembersManagePanelCtrl.Show((JArray)obj["data"]);
            });
            #endregion
            #region 设定家族席位界面
            // Also re-broadcast by the vice-leader echo handler to reload seat data.
            Messenger.AddListener(NotifyTypes.CallFamilySetSeatData,
                delegate()
                {
                    NetWork.Post(
                        Modules.CallFamilySetSeatData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 设定家族席位返回
            Messenger.AddListener<JObject>(NotifyTypes.CallFamilySetSeatDataEcho,
                delegate(JObject obj)
                {
                    FamilySetSeatPanelCtrl.Show((JArray)obj["data"]);
                }
                );
            #endregion
            #region 设置副族长
            // Runs synchronously with no network call. data[0] is read as an int and data[1] as a
            // bool, and MakeSetViceLeader's result goes back through the callback. For example,
            // [3, true] calls MakeSetViceLeader(3, true) and hands its bool to the caller. The
            // casts throw if the array has fewer than two elements or holds values that do not
            // convert.
            Messenger.AddListener<JArray, Action<bool>>(NotifyTypes.FamilySetSeatItemCheckAction,
                delegate(JArray data, Action<bool> callback)
                {
                    callback(FamilySetSeatPanelCtrl.MakeSetViceLeader((int)data[0], (bool)data[1]));
                }
                );
            #endregion
            #region 打开家族事件窗口
            Messenger.AddListener<FamilyEventModel.Tab, bool>(NotifyTypes.OpenFamilyEventWindow,
                delegate(FamilyEventModel.Tab tab, bool isChief)
                {
                    // The static model fields are written before the null check, so Show reads the
                    // requested tab and chief flag on the first open. When the window is already
                    // open, only the fields change and Show is not called again.
                    FamilyEventCtrl FMC = CtrlBase<FamilyEventModel, FamilyEventCtrl>.ctrl;
                    FamilyEventModel.tabToShow = tab;
                    FamilyEventModel.isChief = isChief;
                    if (FMC == null)
                    {
                        FamilyEventCtrl.Show();
                    }
                }
                );
            #endregion
            #region 家族事件返回
            // Event-list, apply-list and apply-handling replies are each forwarded only to an
            // existing event controller, so they are dropped while the event window is closed.
            Messenger.AddListener<JObject>(NotifyTypes.FamilyEventEcho,
                delegate(JObject jo)
                {
                    FamilyEventCtrl ctrl = CtrlBase<FamilyEventModel, FamilyEventCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.FamilyEventListEcho(jo);
                    }
                }
                );
            #endregion
            #region 家族申请返回
            Messenger.AddListener<JObject>(NotifyTypes.FamilyApplyEcho,
                delegate(JObject jo)
                {
                    FamilyEventCtrl ctrl = CtrlBase<FamilyEventModel, FamilyEventCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.FamilyApplyListEcho(jo);
                    }
                }
                );
            #endregion
            #region 家族申请处理返回
            Messenger.AddListener<JObject>(NotifyTypes.HandleFamilyApplyEcho,
                delegate(JObject jo)
                {
                    FamilyEventCtrl ctrl = CtrlBase<FamilyEventModel, FamilyEventCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.HandleFamilyApplyEcho(jo);
                    }
                }
                );
            #endregion
            #region 请求加入家族面板
            // Posts an empty argument array; the echo passes the result to the add panel's Show.
            Messenger.AddListener(NotifyTypes.CallFamilyAddFirendData,
                delegate()
                {
                    NetWork.Post(
                        Modules.CallFamilyAddFirendData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 加入家族面板返回
            Messenger.AddListener<JObject>(NotifyTypes.CallFamilyAddFirendDataEcho,
                delegate(JObject obj)
                {
                    FamilyAddFirendPanelCtrl.Show((JArray)obj["data"]);
                }
                );
            #endregion
            #region 申请加入家族
            // Posts the chosen family id, a string, as the only argument.
            Messenger.AddListener<string>(NotifyTypes.ApplyJoinFamily,
                delegate(string id)
                {
                    NetWork.Post(
                        Modules.ApplyJoinFamily,
                        new JArray(id),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 申请加入家族之后的返回
            // Re-requests the family panel data, hides the join panel, then shows a localized
            // pop-up message, in that order.
            Messenger.AddListener<JObject>(NotifyTypes.ApplyJoinFamilyEcho,
                delegate(JObject obj)
                {
                    Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
                    ApplyJoinFamilyPanelCtrl.Hide(); 
                    PopMessageCtrl.Show(Localization.Get("sqytj"));
                }
                );
            #endregion
            #region 离开家族操作返回
            // The members panel and the main panel are checked separately, so either, both or
            // neither may be closed. For each open one, ShowAllVisibleWindow runs before
            // Close(""). The family panel data is then re-requested in every case.
            Messenger.AddListener<JObject>(NotifyTypes.LeaveFamilyEcho,
                delegate(JObject obj)
                {
                    if (CtrlBase<ModelBase, FamilyMembersPanelCtrl>.ctrl != null)
                    {
                        CtrlBase<ModelBase, FamilyMembersPanelCtrl>.ctrl.ShowAllVisibleWindow();
                        CtrlBase<ModelBase, FamilyMembersPanelCtrl>.Close("");
                    }
                    if (CtrlBase<ModelBase, FamilyMainPanelCtrl>.ctrl != null)
                    {
                        CtrlBase<ModelBase, FamilyMainPanelCtrl>.ctrl.ShowAllVisibleWindow();
                        CtrlBase<ModelBase, FamilyMainPanelCtrl>.Close("");
                    }
                    Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
                }
                );
            #endregion
            #region 设置副族长返回
            // Broadcasts three request notifications, so three separate posts go out. Their echoes
            // call Show on the seat, manage and member panels.
            Messenger.AddListener<JObject>(NotifyTypes.SetFamilyViceLeadersEcho,
                delegate(JObject obj)
                {
                    Messenger.Broadcast(NotifyTypes.CallFamilySetSeatData);
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersManageData);
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersData);
                }
                );
            #endregion
            #region 解雇家族成员返回
            // Like the vice-leader reply, but only the management and member data are requested
            // again; seat data is not.
            Messenger.AddListener<JObject>(NotifyTypes.FireFamilyMemberEcho,
                delegate(JObject obj)
                {
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersManageData);
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersData); 
                }
                );
            #endregion
            #region 获取编辑家族信息界面数据
            // Posts an empty argument array; the echo passes the current family info to the edit
            // panel's Show.
            Messenger.AddListener(NotifyTypes.CallEditFamilyMsgData,
                delegate()
                {
                    NetWork.Post(
                        Modules.CallEditFamilyMsgData,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 编辑家族信息数据返回
            Messenger.AddListener<JObject>(NotifyTypes.CallEditFamilyMsgDataEcho,
                delegate(JObject obj)
                {
                    EditFamilyMsgPanelCtrl.Show((JArray)obj["data"]); 
                }
                );
            #endregion
            #region 编辑家族信息返回
            // Hides the edit panel before re-requesting the family panel data, the reverse of the
            // order used by the create and join replies.
            Messenger.AddListener<JObject>(NotifyTypes.EditFamilyMsgEcho,
                delegate(JObject obj)
                {
                    EditFamilyMsgPanelCtrl.Hide();
                    Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
                }
                );
            #endregion
            #region 家族席位说明返回
            Messenger.AddListener<JObject>(NotifyTypes.FamilySeatsDescDataEcho,
                delegate(JObject obj)
                {
                    // Seat description data has no request listener in Init; only its reply is
                    // handled here.
                    FamilySeatsDescPanelCtrl.Show((JArray)obj["data"]);
                }
                );
            #endregion
            #region 打开家族战场界面
            // The fight callback below also broadcasts this notification to reload the battlefield
            // after a monster battle.
            Messenger.AddListener(NotifyTypes.OpenFamilyBattleFieldWindow,
                delegate()
                {
                    NetWork.Post(
                        Modules.FamilyBattleFieldInfo,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 家族战场信息返回
            // Show-or-update: an open battlefield controller gets the new array through UpdateData
            // and then redraws with RefreshView, so the redraw uses the new data. Otherwise Show
            // opens the window with the array.
            Messenger.AddListener<JObject>(NotifyTypes.FamilyBattleFieldInfoEcho,
                delegate(JObject jo)
                {
                    FamilyBattleFieldCtrl ctrl = CtrlBase<FamilyBattleFieldModel, FamilyBattleFieldCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"]);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyBattleFieldCtrl.Show((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 领取怪物悬赏奖励返回
            // Forwarded only while the battlefield window is open; otherwise the reply is ignored.
            Messenger.AddListener<JObject>(NotifyTypes.GetMonsterPrizeEcho,
                delegate(JObject jo)
                {
                    FamilyBattleFieldCtrl ctrl = CtrlBase<FamilyBattleFieldModel, FamilyBattleFieldCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.GetMonsterPrizeEcho(jo);
                    }
                }
                );
            #endregion
            #region 打开家族怪物列表界面
            Messenger.AddListener(NotifyTypes.OpenFamilyMonsterWindow,
                delegate()
                {
                    NetWork.Post(
                        Modules.FamilyMonsterInfo,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 家族怪物信息返回
            // Same show-or-update pattern as the battlefield reply, applied to the monster window.
            Messenger.AddListener<JObject>(NotifyTypes.FamilyMonsterInfoEcho,
                delegate(JObject jo)
                {
                    FamilyMonsterCtrl ctrl = CtrlBase<FamilyMonsterModel, FamilyMonsterCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"]);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyMonsterCtrl.Show((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 打开家族战报界面
            Messenger.AddListener(NotifyTypes.OpenFamilyBattleReportWindow,
                delegate()
                {
                    NetWork.Post(
                        Modules.FamilyBattleReport,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 家族战报信息返回
            // Same show-or-update pattern, for the battle report window.
            Messenger.AddListener<JObject>(NotifyTypes.FamilyBattleReportEcho,
                delegate(JObject jo)
                {
                    FamilyBattleReportCtrl ctrl = CtrlBase<FamilyBattleReportModel, FamilyBattleReportCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"]);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyBattleReportCtrl.Show((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 打开科技列表界面
            Messenger.AddListener(NotifyTypes.OpenFamilyTechnologyList,
                delegate()
                {
                    NetWork.Post(
                        Modules.FamilyTechnologyList,
                        new JArray(),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 科技列表信息返回
            // Same show-or-update pattern, for the technology list.
            Messenger.AddListener<JObject>(NotifyTypes.FamilyTechnologyListEcho,
                delegate(JObject jo)
                {
                    FamilyTechnologyCtrl ctrl = CtrlBase<FamilyTechnologyModel, FamilyTechnologyCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"]);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyTechnologyCtrl.Show((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 打开科技研究界面
            // Posts the technology type as the only argument.
            Messenger.AddListener<int>(NotifyTypes.OpenFamilyTechnologyUp,
                delegate(int type)
                {
                    NetWork.Post(
                        Modules.TechnologyUpInfo,
                        new JArray(type),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 科技研究信息返回
            Messenger.AddListener<JObject>(NotifyTypes.TechnologyUpInfoEcho,
                delegate(JObject jo)
                {
                    FamilyTechnologyUpCtrl ctrl = CtrlBase<FamilyTechnologyUpModel, FamilyTechnologyUpCtrl>.ctrl;
                    // The type is taken from index 2 of the reply's "postData" array, not from
                    // "data". It is read before the null check so that both UpdateData and Show
                    // receive it.
                    int type = (int)jo["postData"][2];
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"], type);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyTechnologyUpCtrl.Show((JArray)jo["data"], type);
                    }
                }
                );
            #endregion
            #region 打开宗师科技界面
            Messenger.AddListener<int>(NotifyTypes.OpenMasterTechnology,
                delegate(int type)
                {
                    // Posts the master technology type as the only argument; the echo reads it
                    // back from "postData".
                    NetWork.Post(
                        Modules.MasterTechnologyUpInfo,
                        new JArray(type),
                        1f, null, false
                        );
                }
                );
            #endregion
            #region 宗师科技信息返回
            Messenger.AddListener<JObject>(NotifyTypes.MasterTechnologyInfoEcho,
                delegate(JObject jo)
                {
                    MasterTechnologyCtrl ctrl = CtrlBase<MasterTechnologyModel, MasterTechnologyCtrl>.ctrl;
                    // As with the normal technology reply, the type comes from "postData" index 2
                    // and is passed to both the update and the show paths.
                    int type = (int)jo["postData"][2];
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"],type);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        MasterTechnologyCtrl.Show((JArray)jo["data"], type);
                    }
                }
                );
            #endregion
            #region 宗师科技升级返回
            // The reply's payload is ignored. The controller is only told that the upgrade was
            // answered, and only while its window is open.
            Messenger.AddListener<JObject>(NotifyTypes.MasterTechnologyUpEcho,
               delegate(JObject jo)
               {
                   MasterTechnologyCtrl ctrl = CtrlBase<MasterTechnologyModel, MasterTechnologyCtrl>.ctrl;
                   if (ctrl != null)
                   {
                       ctrl.MasterTechnologyUpEcho();
                   }
               }
               );
            #endregion
            #region 科技升级返回
            // Same as the master upgrade reply: no payload is passed, and nothing happens when the
            // research window is closed.
            Messenger.AddListener<JObject>(NotifyTypes.TechnologyUpEcho,
               delegate(JObject jo)
               {
                   FamilyTechnologyUpCtrl ctrl = CtrlBase<FamilyTechnologyUpModel, FamilyTechnologyUpCtrl>.ctrl;
                   if (ctrl != null)
                   {
                       ctrl.TechnologyUpEcho();
                   }
               }
               );
            #endregion
            #region 对怪物发起攻击返回
            Messenger.AddListener<JObject>(NotifyTypes.FightFamilyMonsterEcho, delegate(JObject jo)
            {
                // Takes the first element of the reply's "data" as the array passed along with
                // OpenBattleWindow.
                var data = (JArray)jo["data"][0];
                // The callback ignores winFlag. Whatever the result, it closes the monster window
                // if still open, calling ShowAllVisibleWindow first, then broadcasts
                // OpenFamilyBattleFieldWindow, which posts a fresh battlefield request whose echo
                // updates or opens that window.
                Action<bool> callback = delegate (bool winFlag)
                {
                    if (CtrlBase<FamilyMonsterModel, FamilyMonsterCtrl>.ctrl != null)
                    {
                        CtrlBase<FamilyMonsterModel, FamilyMonsterCtrl>.ctrl.ShowAllVisibleWindow();
                        CtrlBase<FamilyMonsterModel, FamilyMonsterCtrl>.Close("");
                    }
                    Messenger.Broadcast(NotifyTypes.OpenFamilyBattleFieldWindow);
                };
                // The fight is handed to whatever listens for OpenBattleWindow; nothing in Init
                // calls the callback, so it runs only if that listener invokes it.
                Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, data, callback);
            });
            #endregion
            #region 打开家族商店
            Messenger.AddListener(NotifyTypes.OpenFamilyStore, delegate()
            {
                // Resource.FamilyCoin is the only argument posted with the store request.
                NetWork.Post(
                    Modules.FamilyStoreInfo,
                    new JArray(Resource.FamilyCoin),
                    1f, null, false
                );
            });
            #endregion
            #region 家族商店信息返回
            Messenger.AddListener<JObject>(NotifyTypes.FamilyStoreInfoEcho,
                delegate(JObject jo)
                {
                    FamilyStoreCtrl ctrl = CtrlBase<FamilyStoreModel, FamilyStoreCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.UpdateData((JArray)jo["data"]);
                        ctrl.RefreshView();
                    }
                    else
                    {
                        FamilyStoreCtrl.Show((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 商店刷新返回
            // A refresh reply reloads the store through the full OpenFamilyStore path: a new post,
            // then the store-info echo, which updates an open store in place.
            Messenger.AddListener<JObject>(NotifyTypes.RefreshFamilyStoreEcho,
                delegate(JObject jo)
                {
                    Messenger.Broadcast(NotifyTypes.OpenFamilyStore);
                }
                );
            #endregion
            #region 购买商店物品返回
            Messenger.AddListener<JObject>(NotifyTypes.BuyFamilyStoreItemEcho,
                delegate(JObject jo)
                {
                    // Purchase results reach the store only while it is open; with no store
                    // controller they are dropped.
                    FamilyStoreCtrl ctrl = CtrlBase<FamilyStoreModel, FamilyStoreCtrl>.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.BuyFamilyStoreItemEcho((JArray)jo["data"]);
                    }
                }
                );
            #endregion
            #region 家族祭拜
            Messenger.AddListener(NotifyTypes.OpenWorshipWindow,
                delegate()
                {
                    NetWork.Post(
                        Modules.WorshipInfo,
                        new JArray(),
                        1f, null, false
                        );
                }
                );

            // Same show-or-update logic as the other windows, with the branches in reverse order.
            Messenger.AddListener<JObject>(NotifyTypes.WorshipInfoEcho,
             delegate(JObject jo)
             {
                 WorshipCtrl ctrl = CtrlBase<WorshipModel, WorshipCtrl>.ctrl;
                 if (ctrl == null)
                 {
                     WorshipCtrl.Show((JArray)jo["data"]);
                 }
                 else
                 {
                     ctrl.UpdateData((JArray)jo["data"]);
                     ctrl.RefreshView();
                 }
             }
             );

            Messenger.AddListener<string>(NotifyTypes.OpenWorshipTypeWindow,
                 delegate(string id)
                 {
                     // The id is kept in the static WorshipTypeModel.id before the post; it is not
                     // part of the posted argument array, which is empty.
                     WorshipTypeModel.id = id;
                     NetWork.Post(
                         Modules.WorshipTypeInfo,
                         new JArray(),
                         1f, null, false
                         );
                 }
                 );

            // Only opens the type window. If it is already open, the reply is dropped and the open
            // view is not updated.
            Messenger.AddListener<JObject>(NotifyTypes.WorshipTypeInfoEcho,
                 delegate(JObject jo)
                 {
                     WorshipTypeCtrl ctrl = CtrlBase<WorshipTypeModel, WorshipTypeCtrl>.ctrl;
                     if (ctrl == null)
                     {
                         WorshipTypeCtrl.Show((JArray)jo["data"]);
                     }
                 }
                 );

            // The type window gets the result only while open, but OpenWorshipWindow is broadcast
            // in every case. That posts WorshipInfo, whose echo opens the worship window if it is
            // closed or updates it in place if open.
            Messenger.AddListener<JObject>(NotifyTypes.WorshipEcho,
                 delegate(JObject jo)
                 {
                     WorshipTypeCtrl ctrl = CtrlBase<WorshipTypeModel, WorshipTypeCtrl>.ctrl;
                     if (ctrl != null)
                     {
                         ctrl.WorshipEcho((JArray)jo["data"]);
                     }
                     Messenger.Broadcast(NotifyTypes.OpenWorshipWindow);
                 }
                 );

            Messenger.AddListener<JObject>(NotifyTypes.GetWorshipPrizeEcho,
                 delegate(JObject jo)
                 {
                     // Prize results are forwarded only while the worship window is open;
                     // otherwise they are ignored.
                     WorshipCtrl ctrl = CtrlBase<WorshipModel, WorshipCtrl>.ctrl;
                     if (ctrl != null)
                     {
                         ctrl.GetWorshipPrizeEcho((JArray)jo["data"]);
                     }
                 }
                 );
            #endregion
        }
    }
}
