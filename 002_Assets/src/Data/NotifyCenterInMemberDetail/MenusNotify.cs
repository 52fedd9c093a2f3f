/*
 * Opens the menus window in two steps. The open request stores the starting tab in a static field
 * and posts a nested empty array. The echo then shows MenusCtrl with the response's data array.
 */
using UnityEngine;

namespace Game
{
    public class MenusNotify
    {
        public static void Init()
        {
            Messenger.AddListener<Newtonsoft.Json.Linq.JObject>(NotifyTypes.MenusInfoEcho, (jn) =>
            {
                MenusCtrl.Show((Newtonsoft.Json.Linq.JArray)jn["data"]);
            });

            Messenger.AddListener<MenusModel.Tabs>(NotifyTypes.OpenMenusWindow, (tab) =>
            {
                MenusModel.firstTabToShow = tab;
                NetWork.Post(Modules.MenusInfo, new Newtonsoft.Json.Linq.JArray() { new Newtonsoft.Json.Linq.JArray() }, 1.0f, null);
            });
        }
    }
}
