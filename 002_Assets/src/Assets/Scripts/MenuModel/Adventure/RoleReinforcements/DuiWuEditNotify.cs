/*
 * Turns team-edit notifications into server posts and sends each echo to whichever edit
 * controllers are live. Adding a member (ShangZhen), removing one (XiaZhen) and swapping a site
 * (SiteEdit) all post one inner triple of the form [id, site, id2], with -1 filling the unused
 * slots. Add and remove echoes are forwarded to both the DuiWuEdit and TeamListEdit controllers.
 * They then request a heartbeat and fresh properties and broadcast a reload of adventure role
 * data. The static wantRefresh flag links the open request to its info echo.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class DuiWuEditNotify
    {
        public DuiWuEditNotify()
        {

        }
        /// <summary>
        /// Set on each OpenDuiWuEditWindow message and read by the next info echo. When it is true
        /// and no controller is live, the echo opens nothing, so it can be used to fetch data
        /// without popping the window.
        /// </summary>
        static bool wantRefresh = false;
        public static void Init()
        {
            Messenger.AddListener<JObject>(NotifyTypes.DuiWuEditInfoEcho, (delegate(JObject jn)
            {
                DuiWuEditCtrl ctrl = CtrlBase <DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                if (ctrl != null)
                {
                    // The info echo carries two arrays, data[0] and data[1], which are passed in
                    // that order both to UpdateData and to Show.
                    ctrl.UpdateData((JArray)jn["data"][0], (JArray)jn["data"][1]);
                    ctrl.RefreshView();
                }
                else if(!wantRefresh)
                {
                    DuiWuEditCtrl.Show((JArray)jn["data"][0], (JArray)jn["data"][1]);
                }
            }));
            Messenger.AddListener<bool>(NotifyTypes.OpenDuiWuEditWindow, (delegate(bool wf)
            {
                wantRefresh = wf;
                // The flag is stored before posting, so it is already in place when the echo
                // arrives.
                NetWork.Post(Modules.DuiWuEditInfo, new JArray(), 1.0f, null, false);
            }));

            Messenger.AddListener<int>(NotifyTypes.ShangZhen, (delegate(int id)
            {
                // Adding posts [[-1, -1, id]], leaving the site and second id unset. For id 12 the
                // body is [[-1,-1,12]].
                NetWork.Post(Modules.ShangZhen, new JArray { new JArray { -1, -1, id } }, 0.5f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ShangZhenEcho, (delegate(JObject jn)
            {
                DuiWuEditCtrl ctrl = CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                if (ctrl != null)
                {
                    // The echo hands back the original request body (postData), so controllers can
                    // apply the change without the server restating it.
                    ctrl.UpEcho((JArray)jn["postData"]);
                }
                TeamListEditCtrl editCtrl = CtrlBase<TeamListEditModel, TeamListEditCtrl>.ctrl;
                if (editCtrl != null)
                {
                    editCtrl.UpEcho((JArray)jn["postData"]);
                }
                // A successful add is followed by a heartbeat and a property request. The property
                // echo is then handled by the RequestPopertyEcho listener below.
                NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f, null, false);
                NetWork.Post(Modules.RequestPoperty, new JArray(), 1.0f, null, false);
                Messenger.Broadcast(NotifyTypes.ReloadAdventureRolesData);
            }));

            Messenger.AddListener<int, int>(NotifyTypes.XiaZhen, (delegate(int id, int site)
            {
                DuiWuEditCtrl ctrl = CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                // Removal is refused while one or fewer members are on the team. For example, with
                // shangZhenList.Count == 1 the localized alert is shown and nothing is posted, so
                // the team is never emptied from this path.
                if (ctrl.model.shangZhenList.Count <= 1)
                {
                    AlertCtrl.Show(Localization.Get("zszz"), null, string.Empty);
                }
                else
                {
                    // Removing posts [[id, site, -1]], the mirror of the add layout.
                    NetWork.Post(Modules.XiaZhen, new JArray { new JArray { id, site, -1 } }, 0.5f, null, false);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.XiaZhenEcho, (delegate(JObject jn)
            {
                DuiWuEditCtrl ctrl = CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                if (CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl != null)
                {
                    ctrl.DownEcho((JArray)jn["postData"]);
                }
                if (CtrlBase<TeamListEditModel, TeamListEditCtrl>.ctrl != null)
                {
                    CtrlBase<TeamListEditModel, TeamListEditCtrl>.ctrl.DownEcho((JArray)jn["postData"]);
                }
                // The member detail window, if open, is also told that the operation finished.
                if (CtrlBase<MemberDetailModel, MemberDetailCtrl>.ctrl != null)
                {
                    CtrlBase<MemberDetailModel, MemberDetailCtrl>.ctrl.OperationEcho();
                }
                NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f, null, false);
                NetWork.Post(Modules.RequestPoperty, new JArray(), 1.0f, null, false);
                Messenger.Broadcast(NotifyTypes.ReloadAdventureRolesData);
            }));

            Messenger.AddListener<int, int, int>(NotifyTypes.SiteEdit, (delegate(int id, int site, int id2)
            {
                // A swap posts [[id, site, id2]] with all three slots filled.
                NetWork.Post(Modules.SiteEdit, new JArray { new JArray { id, site, id2 } }, 0.5f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.SiteEditEcho, (delegate(JObject jn)
            {
                DuiWuEditCtrl ctrl = CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                if (ctrl != null)
                {
                    ctrl.ReplaceEcho((JArray)jn["postData"]);
                }
                if (CtrlBase<TeamListEditModel, TeamListEditCtrl>.ctrl != null)
                {
                    // Unlike the DuiWuEdit controller, the TeamListEdit controller's ReplaceEcho
                    // takes no data.
                    CtrlBase<TeamListEditModel, TeamListEditCtrl>.ctrl.ReplaceEcho();
                }
                // After a swap, the player state window is opened rather than a heartbeat or
                // property refresh being requested.
                Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
            }));

            Messenger.AddListener<JObject>(NotifyTypes.RequestPopertyEcho, (delegate(JObject jn)
            {
                DuiWuEditCtrl ctrl = CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl;
                if (ctrl != null)
                {
                    // Property data is delivered only to the DuiWuEdit controller; other windows
                    // do not receive it here.
                    ctrl.RequestPopertyEcho((JArray)jn["data"]);
                }
            }));

            Messenger.AddListener<JObject>(NotifyTypes.OrderSitesEcho, (delegate(JObject jn)
            {
            }));
            Messenger.AddListener<List<HeroModule>, TeamListEditModel.Type>(NotifyTypes.OpenTeamListEdit, (delegate(List<HeroModule> list, TeamListEditModel.Type type)
            {
                // The team list editor opens straight from the caller's hero list and type, with
                // no server round trip.
                TeamListEditCtrl.Show(list, type);
            }));
        }
    }
}
