/*
 * Fighting event popup. It confirms with the child named fightBtn and loads the fighting event
 * view prefab; all other behaviour comes from EventPanelCtrl.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// 战斗事件弹出层
    /// </summary>
    class EventFightingPanelCtrl : EventPanelCtrl<EventFightingPanelCtrl>
    {
        protected override string sureBtnName
        {
            get { return "fightBtn"; }
        }

        public static void Show(JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)
        {
            Show("Views/EventsView/EventFightingPanelView", data, modulenumber, worldmapid, areaid, pointid, eventid);
        }
    }
}
