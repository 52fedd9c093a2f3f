/*
 * Routes member-detail requests and replies through Messenger listeners registered by Init. Most
 * open notifications first write the window mode, and sometimes a price, into static
 * MemberDetailModel fields. They then post the hero id to a module. The echo handlers hand the
 * response's data to MemberDetailCtrl.Show, so the mode set earlier is the shared state that
 * outlasts the round trip. Other echoes update whichever member controllers currently exist.
 */
using UnityEngine;

namespace Game
{
    public class MemberDetailNotify
    {
        public static void Init()
        {
            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.MemberDetailEcho, (jn) =>
            {
                // The whole "data" array is passed unchanged. TempleMemberInfoEcho below does the
                // same.
                MemberDetailCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.RequestMemberDataEcho, (jn) =>
            {
                // Each of the three controllers is checked on its own, so one reply can update the
                // selected member in none, some or all of them.
                if(CtrlBase<FireModel, FireCtrl>.ctrl != null)
                {
                    CtrlBase<FireModel, FireCtrl>.ctrl.model.selectedMember.RequestDataEcho((Newtonsoft.Json.Linq.JArray)jn["data"]);
                }
                if(CtrlBase<MemberAwakeModel, MembersAwakeCtrl>.ctrl != null)
                {
                    CtrlBase<MemberAwakeModel, MembersAwakeCtrl>.ctrl.model.selectedHero.RequestDataEcho((Newtonsoft.Json.Linq.JArray)jn["data"]);
                }
				if(CtrlBase<WeaponMembersModel, WeaponMembersCtrl>.ctrl != null)
				{
					CtrlBase<WeaponMembersModel, WeaponMembersCtrl>.ctrl.selectedMember.RequestDataEcho((Newtonsoft.Json.Linq.JArray)jn["data"]);
				}
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.TempleMemberInfoEcho, (jn) =>
            {
                MemberDetailCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);
            });

            Messenger.AddListener<int, WindowType>(NotifyTypes.OpenMemberDetailWindow2, (heroId, type) =>
            {
                // The mode is stored in a static field across the request. Another open call made
                // before the reply arrives overwrites it.
                MemberDetailModel.wtype = type;
                NetWork.Post(Modules.MemberDetail, new Newtonsoft.Json.Linq.JArray(heroId), 1.0f, null);
            });

            Messenger.AddListener<int, WindowType>(NotifyTypes.OpenHeroDetailWindow, (heroId, type) =>
            {
                MemberDetailModel.wtype = type;
                // This path uses the temple info module instead of MemberDetail, with the window
                // type chosen by the caller.
                NetWork.Post(Modules.TempleMemberInfo, new Newtonsoft.Json.Linq.JArray(heroId), 1.0f, null);
            });

            Messenger.AddListener<int>(NotifyTypes.OpenMemberDetailWindow, (heroId) =>
            {
                MemberDetailModel.wtype = WindowType.Detail;
                NetWork.Post(Modules.MemberDetail, new Newtonsoft.Json.Linq.JArray(heroId), 1.0f, null);
            });

            Messenger.AddListener<int, string>(NotifyTypes.OpenFriendMemberDetailWindow, (heroId, friendId) =>
            {
                MemberDetailModel.wtype = WindowType.FriendMemberDetail;
                // The payload holds the hero id and then the friend id. For example, hero 12 with
                // friend "abc" posts [12,"abc"].
                NetWork.Post(Modules.MemberDetail, new Newtonsoft.Json.Linq.JArray(heroId, friendId), 1.0f, null);
            });

            Messenger.AddListener<int>(NotifyTypes.OpenTeamEditRoleWindow, (heroId) =>
            {
                MemberDetailModel.wtype = WindowType.TeamEdit;
                NetWork.Post(Modules.MemberDetail, new Newtonsoft.Json.Linq.JArray(heroId), 1.0f, null);
            });

            Messenger.AddListener<int, int, int>(NotifyTypes.OpenTempleMemberWindow, (heroId, price, templeType) =>
            {
                MemberDetailModel.wtype = WindowType.Temple;
                // The price is kept only in the model. The posted payload carries the hero id and
                // the temple type.
                MemberDetailModel.iPrice = price;
                NetWork.Post(Modules.TempleMemberInfo, new Newtonsoft.Json.Linq.JArray(heroId, templeType), 1.0f, null);
            });

            Messenger.AddListener<int>(NotifyTypes.OpenSignInRoleWindow, (heroId) =>
            {
                MemberDetailModel.wtype = WindowType.SignIn;
                // The id is wrapped in a nested array, [[heroId]], unlike the flat payloads above.
                NetWork.Post(Modules.SignInRoleInfo, new Newtonsoft.Json.Linq.JArray() { new Newtonsoft.Json.Linq.JArray(heroId) }, 1.0f, null);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.OpenSignInRoleWindowEcho, (jn) =>
            {
                // Only the first element of "data" is shown, which pairs with the nested request
                // form.
                MemberDetailCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"][0]);
            });

            Messenger.AddListener<HeroModule>(NotifyTypes.OpenMemberDetailWindowLocal, (heroData) =>
            {
                // The window is shown from a local HeroModule without a request, and wtype keeps
                // whatever value was last set.
                MemberDetailCtrl.Show(heroData);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.RecruitTempleMemberEcho, (jn) =>
            {
                // Neither controller is null-checked here, so both must exist when this echo
                // arrives.
                CtrlBase<MemberDetailModel, MemberDetailCtrl>.ctrl.OperationEcho();
				CtrlBase<TempleModel, TempleCtrl>.ctrl.RecruitTempleMemberEcho();
            });
        }
    }
}
