/*
 * Drives a recruit draw. The request sets a busy flag on RecruitModel, stores the draw type and
 * resource type in static MemberDetailXModel fields, and posts the type. The echo treats an empty
 * first result as failure and shows a message. Otherwise it opens the player state window. Then it
 * either refreshes an existing result controller or plays the recruit scene animation and opens
 * the result window from the animation's callback.
 */
using UnityEngine;

namespace Game
{
    public class MemberDetailXNotify
    {
        public static void Init()
        {
            Messenger.AddListener<int, int>(NotifyTypes.OpenRecruitResultWindow, (type, resourceType) =>
            {
                // The flag is set before posting. The echo clears it in the refresh branch and in
                // the failure branch.
                RecruitModel.isRequesting = true;
                MemberDetailXModel.iType = type;
                MemberDetailXModel.iResourceType = resourceType;
                NetWork.Post(Modules.Recruit, new Newtonsoft.Json.Linq.JArray(type), 1.0f, null);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.RecruitEcho, (jn) =>
            {
                var pCtrl = CtrlBase<MemberDetailXModel, MemberDetailXCtrl>.ctrl;
                // The first element of "data" is only used for the emptiness test; both success
                // paths pass the whole "data" array on.
                var tArray = (Newtonsoft.Json.Linq.JArray)jn["data"][0];
                if (tArray.Count > 0)
                {
                    Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
                    // An open result controller is updated in place and a heartbeat request
                    // follows. Without one, the window is created only when the animation callback
                    // runs.
                    if (pCtrl != null)
                    {
                        pCtrl.UpdateData((Newtonsoft.Json.Linq.JArray)jn["data"]);
                        pCtrl.RefreshView();
                        NetWork.Post(Modules.HeartBeatModule, new Newtonsoft.Json.Linq.JArray(), 1.0f, null);
                        RecruitModel.isRequesting = false;
                    }
                    else
                    {
                        // RecruitCtrl and its selected button must exist here, because the
                        // animation is keyed by that button's icon id.
                        CtrlBase<RecruitModel, RecruitCtrl>.ctrl.sceneAni.PlayAnimation(CtrlBase<RecruitModel, RecruitCtrl>.ctrl.selectedRecruitButton.data.sIconId);
                        CtrlBase<RecruitModel, RecruitCtrl>.ctrl.sceneAni.SetCallback(() =>
                        {
                            MemberDetailXCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);
                        });
                    }
                }
                else
                {
                    PopMessageCtrl.Show("抽取失败，请重试！");
                    RecruitModel.isRequesting = false;
                }
                
            });
        }
    }
}
