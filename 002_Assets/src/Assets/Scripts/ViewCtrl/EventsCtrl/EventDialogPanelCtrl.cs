/*
 * Dialog event popup. It confirms with the child named sureBtn and loads the dialog event view
 * prefab; all other behaviour comes from EventPanelCtrl.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// 对话事件弹出层
    /// </summary>
    class EventDialogPanelCtrl : EventPanelCtrl<EventDialogPanelCtrl>
    {
        protected override string sureBtnName
        {
            get { return "sureBtn"; }
        }

        public static void Show(JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)
        {
            Show("Views/EventsView/EventDialogPanelView", data, modulenumber, worldmapid, areaid, pointid, eventid);
        }
    }
}
