/*
 * Handles member awakening through Messenger listeners registered by Init. Opening the awake
 * window posts an empty request and shows the first data element. Opening the confirm window
 * stores the hero and a caller callback in static MemberAwakeConfirmModel fields and posts a
 * two-part request. Confirm and awake echoes both refresh player info before updating their
 * windows, but they read the data indices in opposite order.
 */
using System;

namespace Game
{
    class MembersAwakeNotify
    {
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenMembersAwakeWindow, () =>
            {
                NetWork.Post(Modules.MembersAwakeInfo, new Newtonsoft.Json.Linq.JArray(), 1.0f, null);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.MembersAwakeInfoEcho, (jn) =>
            {
                MembersAwakeCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"][0]);
            });

			Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.MembersAwakeConfirmInfoEcho, (jn) =>
			{
                // In this echo, data[0] holds player info and data[1] holds the confirm window's
                // content.
                Messenger.Broadcast<Newtonsoft.Json.Linq.JArray>(NotifyTypes.PlayerInfoRefresh, (Newtonsoft.Json.Linq.JArray)jn["data"][0]);
                MemberAwakeConfirmCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"][1]);
			});

            Messenger.AddListener<HeroModule, Action>(NotifyTypes.OpenMembersAwakeConfirmWindow, (heroData, callback) =>
            {
                MemberAwakeConfirmModel.heroData = heroData;
                MemberAwakeConfirmModel.CallbackAction = callback;
                // The request has two sub-arrays: an empty one and one holding the hero id. For
                // example, hero 7 posts [[],[7]].
                NetWork.Post(Modules.MembersAwakeConfirmInfoMulti, new Newtonsoft.Json.Linq.JArray() { new Newtonsoft.Json.Linq.JArray(), new Newtonsoft.Json.Linq.JArray(heroData.iId) }, 1.0f, null); 
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.MembersAwakeEcho, (jn) =>
            {
                // This echo reverses the indices: data[1] is player info and data[0] is the awake
                // result.
                Messenger.Broadcast<Newtonsoft.Json.Linq.JArray>(NotifyTypes.PlayerInfoRefresh, (Newtonsoft.Json.Linq.JArray)jn["data"][1]);

                var pCtrl = CtrlBase<MemberAwakeConfirmModel, MemberAwakeConfirmCtrl>.ctrl;
                // Player info is refreshed even when this test fails. Only the confirm window
                // updates are skipped.
                if (pCtrl)
                {
                    pCtrl.OnAwakeUpdate((Newtonsoft.Json.Linq.JArray)jn["data"][0]);
                    pCtrl.OnRaiseLevelEcho();
                }
            });			
        }
    }
}
