/*
 * Shared controller for event popups. Show closes any open instance and instantiates the view. The
 * load callback then stores the event data and ids, fills the title, icon, quality background and
 * description, and plays the pop animation. The cancel button closes the popup and broadcasts
 * EventViewClosed. The confirm button broadcasts a completion notification chosen by the module
 * number and leaves the popup open.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// 战斗与对话事件弹出层：确认按钮完成事件，取消按钮关闭
    /// </summary>
    abstract class EventPanelCtrl<W> : CtrlBase<EventsModel, W>, ICtrlBase where W : EventPanelCtrl<W>
    {
        //确认按钮的名字
        protected abstract string sureBtnName { get; }

        private UILabel titleLbl;
        private UISprite iconBg;
        private UI2DSprite iconSprite;
        private UILabel descTextLbl;
        private UIButton cancelBtn;
        private UIButton sureBtn;

        private string moduleNumber;  //模块编号
        private int worldMapId;       //世界地图Id
        private int areaId;           //区域Id
        private int pointId;          //格子Id
        private int eventId;          //事件Id

        private string title;
        private string spriteId;
        private string desc;
        private string quality;

        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            iconBg = GetChildUISprite("iconBg");
            iconSprite = GetChildComponent<UI2DSprite>("iconSprite");
            descTextLbl = GetChildUILabel("descText");
            cancelBtn = GetChildUIButton("cancelBtn");
            // Subclasses choose the confirm button name. It must match a child of the view, and it
            // is compared again in OnClick.
            sureBtn = GetChildUIButton(sureBtnName);
        }

        protected override void InitEventListeners()
        {
            // Both buttons share OnClick, which tells them apart by GameObject name.
            UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(sureBtn.gameObject).onClick += OnClick;
        }

        public void OnClick(GameObject go)
        {
            if (go.name == "cancelBtn")
            {
                this.hide();
            }
            else if (go.name == sureBtnName)
            {
                // Module numbers other than the three cases do nothing, and the popup is not
                // closed here on confirm.
                switch (moduleNumber)
                {
                    case "2009":            //资源采集点
                        Messenger.Broadcast<int, int>(NotifyTypes.CompleteMiningEvent, worldMapId, areaId);
                        break;
                    case "3003":            //侦查点
                        Messenger.Broadcast<int, int>(NotifyTypes.UnlockIsland, worldMapId, areaId);
                        break;
                    case "3006":            //事件点
                        // Only this case sends the point and event ids, which default to 0 when
                        // Show was not given them.
                        Messenger.Broadcast<JArray>(NotifyTypes.CompleteCopyEvent, new JArray { worldMapId, areaId, pointId, eventId });
                        break;
                }
            }
        }

        public void UpdateData(JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)
        {
            moduleNumber = modulenumber;
            worldMapId = worldmapid;
            areaId = areaid;
            pointId = pointid;
            eventId = eventid;
            //0.事件Id，1.名字，2.图标Id,3.描述,4.食物，5.事件类型，6.道具，7.品质
            title = data[1].ToString();
            spriteId = data[2].ToString();
            desc = data[3].ToString();
            quality = data[7].ToString();
        }

        public void RefreshView()
        {
            titleLbl.text = title;
            Statics.Set2DSpriteToUI2DSprite(iconSprite, spriteId, new Vector3(2, 2, 1), 6, 0, 32);
            // The quality string is looked up in the mapping file, and its sprite attribute names
            // the background sprite.
            iconBg.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", quality, true).Attributes["sprite"].Value;
            descTextLbl.text = desc;
        }

        protected static void Show(string view, JArray data, string modulenumber, int worldmapid, int areaid, int pointid, int eventid)
        {
            // Any open popup of this type is closed before the new view is loaded.
            Close();
            System.Action<GameObject> complete = (window) =>
            {
                // Data is set before RefreshView, because RefreshView reads the fields that
                // UpdateData fills.
                ctrl.UpdateData(data, modulenumber, worldmapid, areaid, pointid, eventid);
                ctrl.RefreshView();
                NGUIUtility.PopAnimate(ctrl.GetChild("bg"), true);
            };
            InstantiateView(view, complete);
        }

        public void hide()
        {
            Close();
            // Only cancel and Hide broadcast EventViewClosed; the confirm path does not.
            Messenger.Broadcast(NotifyTypes.EventViewClosed);
        }

        public static void Hide()
        {
            // Does nothing when no popup is open.
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            // The explicit ICtrlBase members forward to the CtrlBase implementations.
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
