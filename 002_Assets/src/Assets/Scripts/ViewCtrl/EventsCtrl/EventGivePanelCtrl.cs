/*
 * Shows a give-type event popup that also displays the food cost read from the event data. Show
 * closes any open instance, creates the view prefab and, in its ready callback, runs UpdateData,
 * RefreshView and the pop-in animation in that order. Cancel closes the window and broadcasts
 * EventViewClosed. The give button broadcasts a completion message chosen by the module number,
 * carrying the map, area, point and event ids saved with the data.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using DG.Tweening.Core;

namespace Game
{
    /// <summary>
    /// 事件奖励弹出层
    /// </summary>
    class EventGivePanelCtrl : CtrlBase<EventsModel, EventGivePanelCtrl>, ICtrlBase
    {
        /***************** UI ********************/
        private UILabel titleLbl;
        private UISprite iconBg;
        private UI2DSprite iconSprite;
        private UILabel descTextLbl;
        private UIButton cancelBtn;
        private UIButton giveBtn;
        private UIPanel itemListPanel;

        /*********************** UI Field  ***********************/
        private UILabel step2FontValueLbl;    //所需食物DESC

        /******************  Event Field   ************************/
        private string moduleNumber;       //模块编号
        private int worldMapId;            //世界地图Id
        private int areaId;                //区域Id
        private int eventId;               //事件Id
        private int pointId;               //格子Id

        private int id;
        private string title;
        private string spriteId;
        private string desc;
        /// <summary>
        /// Taken from index 4 of the data array and used only as label text in RefreshView.
        /// </summary>
        private int needFood;             //所需食物
        private JArray itemsData;
        private string quality;

        #region InitLinks()
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            iconBg = GetChildUISprite("iconBg");
            iconSprite = GetChildComponent<UI2DSprite>("iconSprite");
            iconSprite.depth = 110;
            descTextLbl = GetChildUILabel("descText");
            cancelBtn = GetChildUIButton("cancelBtn");
            giveBtn = GetChildUIButton("giveBtn");
            itemListPanel = GetChildUIPanel("itemList");
            step2FontValueLbl = GetChildUILabel("step2FontValue");
        }
        #endregion

        #region InitEventListeners()
        protected override void InitEventListeners()
        {
            //点击关闭按钮 关闭资源界面
            UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick;

            //点击确定按钮 获得宝箱
            UIEventListener.Get(giveBtn.gameObject).onClick += OnClick;
        }
        #endregion

        #region OnClick(GameObject go)
        /// <summary>
        /// 点击事件监听
        /// </summary>
        /// <param name="go"></param>
        public void OnClick(GameObject go)
        {
            // Dispatch is by object name, so the prefab's buttons must keep the names cancelBtn
            // and giveBtn; any other object's click does nothing.
            switch (go.name)
            {
                //关闭按钮
                case "cancelBtn":
                    this.hide();
                    break;

                //确定按钮 获得奖励
                case "giveBtn":
                    // The give path only broadcasts and leaves the panel open; a module number
                    // other than these three sends nothing. For example, "2009" with map 3 and
                    // area 5 sends (3, 5). pointId and eventId are sent only for "3006".
                    switch (moduleNumber)
                    {
                        case "2009":            //资源采集点
                            Messenger.Broadcast<int, int>(NotifyTypes.CompleteMiningEvent, worldMapId, areaId);
                            break;

                        case "3003":      //侦查点
                            Messenger.Broadcast<int, int>(NotifyTypes.UnlockIsland, worldMapId, areaId);
                            break;

                        case "3006":               //事件点
                            Messenger.Broadcast<JArray>(NotifyTypes.CompleteCopyEvent, new JArray { worldMapId, areaId, pointId, eventId });
                            break;
                    }
                    break;
            }
        }
        #endregion

        #region UpdateData(Newtonsoft.Json.Linq.JArray data)
        public void UpdateData(Newtonsoft.Json.Linq.JArray data)
        {

        }

        /// <summary>
        /// 资源点采集发过来的数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="worldmapid"></param>
        public void UpdateData(Newtonsoft.Json.Linq.JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)
        {
            this.moduleNumber = modulenumber;
            this.worldMapId = worldmapid;
            this.areaId = areaid;
            this.pointId = pointid;
            this.eventId = eventid;

            // Values are read by fixed position: indices 0 to 4, 6 and 7, with index 5 unused.
            // Index 4 must be numeric for the int conversion, and index 6 must be a JSON array for
            // the cast.
            JArray itemData = (JArray)data;
            //0.资源点Id，1.名字，2.图标Id,3.描述,4.食物，5.宝箱品质，6.道具JSON [[4004,4,1,10]...],7.品质
            id = (int)itemData[0];
            title = itemData[1].ToString();
            spriteId = itemData[2].ToString();
            desc = itemData[3].ToString();
            needFood = (int)itemData[4];
            JArray itemsData = (JArray)itemData[6];
            this.itemsData = itemsData;
            quality = itemData[7].ToString();
        }
        #endregion

        #region RefreshView()
        /// <summary>
        /// Reads the fields set by UpdateData, so UpdateData must run first, or the item loop meets
        /// a null itemsData and throws.
        /// </summary>
        public void RefreshView()
        {
            titleLbl.text = title;
            Statics.Set2DSpriteToUI2DSprite(iconSprite, spriteId, new Vector3(2, 2, 1), 6, 0, 32);
            iconBg.GetComponent<UISprite>().spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", quality, true).Attributes["sprite"].Value;
            descTextLbl.text = desc;
            // The food count is placed before the localized hungry text, so a needFood of 5 gives
            // "5 " followed by that text.
            step2FontValueLbl.text = string.Format("{0} " + Localization.Get("hungry"), needFood.ToString());

            //清空itemListPanel下面的孩子
            foreach (Transform child in itemListPanel.transform)
            {
                // Destroy takes effect only at the end of the frame, so the old rows stay as
                // children while new rows are appended; _rf waits out that frame.
                GameObject.Destroy(child.gameObject);
            }

            Vector2 viewSize = itemListPanel.GetViewSize();
            // Rows start at the top of the view and step down by 35. A view height of 200 places
            // the rows at y 100, 65, 30 and so on.
            float posy = viewSize.y / 2;

            foreach (JArray item in itemsData)
            {
                //item内容是 itemID ，itemName ，isBind(0不绑定，1绑定) ，itemCount
                GameObject itemObj = Statics.GetPrefabClone("Views/EventsView/EventItemView");
                // Each cloned row joins the list at unit scale. Its label joins the name at index
                // 1 and the count at index 3, as in "name × 10".
                itemObj.transform.parent = itemListPanel.transform;
                itemObj.transform.localPosition = new Vector3(5, posy, 0);
                itemObj.transform.localScale = Vector3.one;

                //设置图标
                Statics.SetIconIdToUISprite(itemObj.GetChildUISprite("icon").GetComponent<UISprite>(), item[0].ToString(), false);
                //设置文本
                itemObj.GetChildUILabel("text").text = string.Format("{0} × {1}", item[1].ToString(), item[3].ToString());
                posy -= 35;
            }

            StartCoroutine(_rf());
        }

        /// <summary>
        /// Yields one frame so the removed rows are gone before the item list and the description's
        /// parent scroll view reset to their start.
        /// </summary>
        private IEnumerator _rf() 
        {
            yield return null;
            itemListPanel.GetComponent<UIScrollView>().ResetPosition();
            descTextLbl.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        #endregion

        #region DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        /// <summary>
        /// Animates the child named bg in or out according to flag, calling onComplete at the end;
        /// during stays -1 unless passed.
        /// </summary>
        public void DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        {
            NGUIUtility.PopAnimate(GetChild("bg"), flag, onComplete, during);
        }

        #endregion

        #region Show(Newtonsoft.Json.Linq.JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)

        public static void Show(Newtonsoft.Json.Linq.JArray data, string modulenumber, int worldmapid, int areaid, int pointid = 0, int eventid = 0)
        {
            // Any open give panel is closed first, so the callback fills only the freshly created
            // view through the static ctrl.
            Close();

            System.Action<GameObject> complete = (window) =>
            {
                // The order matters: data first, then the UI built from it, then the pop-in.
                ctrl.UpdateData(data, modulenumber, worldmapid, areaid, pointid, eventid);
                ctrl.RefreshView();
                ctrl.DoPopAnimate(true, null);
            };
            InstantiateView("Views/EventsView/EventGivePanelView", complete);
        }
        #endregion

        #region hide()
        /// <summary>
        /// Both the cancel button and the static Hide come here, so closing and the EventViewClosed
        /// broadcast always happen together.
        /// </summary>
        public void hide()
        {
            //销毁窗口
            Close();

            //通知关闭
            Messenger.Broadcast(NotifyTypes.EventViewClosed);
        }
        #endregion

        #region new public static void Hide()
        public static new void Hide()
        {
            // Safe to call when no panel exists, because it then does nothing.
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }
        #endregion

        #region void ICtrlBase.DestoryWindow()
        /// <summary>
        /// Interface calls forward to the inherited DestoryWindow and Id.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        #endregion


        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
