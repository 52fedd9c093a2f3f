/*
 * Connects UI notifications to server requests and to the mall and COfC panels through Messenger
 * listeners registered by Init. Each request notification posts an empty argument array to its
 * module. Each matching echo passes the response's "data" array to the panel's Show. Refresh and
 * purchase echoes re-broadcast the request notification, so the data is fetched again through the
 * same path.
 */
using System;
using UnityEngine;

namespace Game
{
    class MallNotify
    {
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.CallMallPanel, () =>
            {
                NetWork.Post(Modules.CallMallPanelData, new Newtonsoft.Json.Linq.JArray(), 1.0f, null);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.CallMallPanelEcho, (jn) => {
                // The cast expects "data" to be a JSON array; any other token type makes the cast
                // throw before the panel opens.
                MallPanelCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);

            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.CallItemInfoPanel, (obj) =>
            {
                // All four fields are read with ToString, so any missing key throws and the item
                // panel does not open.
                ItemInfoPanelCtrl.Show(obj["quality"].ToString(), obj["iconId"].ToString(), obj["name"].ToString(), obj["desc"].ToString());

            });

            Messenger.AddListener(NotifyTypes.CallCOfCpanel, () =>
            {
                NetWork.Post(Modules.CallCOfCPanelData, new Newtonsoft.Json.Linq.JArray(), 1.0f, null);
            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.CallCOfCpanelEcho, (jn) =>
            {
                COfCPanelCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);

            });

            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.RefreshCOfCPanelEcho, (jn) =>
            {
                // The echo payload is ignored, and the panel is refilled by a new request through
                // the CallCOfCpanel listener.
                Messenger.Broadcast(NotifyTypes.CallCOfCpanel);
            });

    
            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.BuyItemInMallEcho, (jn) =>
            {
                // After a purchase, the mall list is requested again and the player state window
                // is opened.
                Messenger.Broadcast(NotifyTypes.CallMallPanel);
                Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
            });
            
        }
    }
}
