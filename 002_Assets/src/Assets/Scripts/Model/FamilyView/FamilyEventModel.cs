/*
 * Keeps two server lists, family events and join applications, and drives a window with one
 * content panel per list. The static isChief and tabToShow must be set before Show: chiefs get
 * working tabs, while everyone else sees only the event panel. Choosing a tab sets currenTab and
 * posts a request. The replies arrive later through FamilyEventListEcho or FamilyApplyListEcho,
 * which rebuild the model list and redraw only when the reply matches the tab still selected.
 * HandleFamilyApplyEcho drops one handled application from both the model and the on-screen list.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Game{
    public class FamilyEventModel : ModelBase
    {
        /// <summary>
        /// Values 0 and 1 double as indexes into the contents array and the tab toggles.
        /// OnTabChange parses them from toggle names such as Tab1.
        /// </summary>
        public enum Tab
        {
            FamilyEvent,
            FamilyApply
        }
        public Tab currenTab;
        public static Tab tabToShow;
        public List<FamilyEventItem> familyEventsList;
        public List<FamilyApplyItem> familyApplyList;
        public static bool isChief;

        public class FamilyEventItem
        {
            public string msg;
            public string date;

            /// <summary>
            /// Expects rows of message text, then date text.
            /// </summary>
            public FamilyEventItem(JArray data)
            {
                msg = (string)data[0];
                date = (string)data[1];
            }
        }

        public class FamilyApplyItem
        {
            public int power;
            public string playerName;
            public string id;

            /// <summary>
            /// Expects rows of id, player name, then power as an integer.
            /// </summary>
            public FamilyApplyItem(JArray data)
            {
                id = (string)data[0];
                playerName = (string)data[1];
                power = (int)data[2];
            }
        }
    }
    /// <summary>
    /// 军团事件
    /// </summary>
    public class FamilyEventCtrl : CtrlBase<FamilyEventModel, FamilyEventCtrl>, ICtrlBase
    {
        [HideInInspector]
        public GameObject[] contents;
        [HideInInspector]
        UIToggle[] tabs;
        void Awake()
        {
            // InitTab reads isChief here, so it must be set before the view is created.
            base.Awake();
            InitTab();
        }

        /// <summary>
        /// 如果显示的是军团事件，直接显示，如果显示的是审核界面，军团长显示界面，军团成员直接显示军团事件界面
        /// </summary>
        private void InitTab()
        {
            GameObject tabsGo = GetChild("Tabs");
            contents = new GameObject[] { GetChild("Content0"), GetChild("Content1") };
            if (FamilyEventModel.isChief)//军团长
            {
                // Only this branch fills tabs, so code that indexes tabs must first check isChief.
                tabs = tabsGo.GetComponentsInChildren<UIToggle>();
                foreach (var tab in tabs)
                {
                    EventDelegate.Add(tab.onChange, OnTabChange);
                }
            }
            else //不是军团长
            {
                // Non-chiefs get no tabs. The event panel is forced visible, and its scroll view
                // and background anchors move up to fill the space the tab row left.
                tabsGo.SetActive(false);
                GameObject first = contents[0];
                first.SetActive(true);
                UIPanel scroll = NGUIUtility.GetChildComponent<UIPanel>(first, "Scroll View");
                UISprite bg = GetChildComponent<UISprite>("ContentBackground/ScrollBackground");
                scroll.topAnchor.absolute = -56;
                bg.topAnchor.absolute = -46;
            }
        }

        private void OnTabChange()
        {
            // onChange also fires for the toggle turning off. Acting only on the one turning on
            // sends a single request per switch.
            if (UIToggle.current.value)
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"Tab(\d+)");
                // Takes the digits after Tab in the toggle's name, so a toggle named Tab1 selects
                // FamilyApply. A name without digits there makes Convert.ToInt16 throw.
                short tabId = Convert.ToInt16(reg.Match(UIToggle.current.name).Groups[1].ToString());
                TabChange((FamilyEventModel.Tab)tabId);
            }
        }

        private void TabChange(FamilyEventModel.Tab tab)
        {
            switch (tab)
            {
                case FamilyEventModel.Tab.FamilyEvent:
                    // Only posts the request; the list is filled when the matching echo method
                    // receives the reply.
                    NetWork.Post(Modules.FamilyEventModule, new JArray(), 0f, null, false);
                    break;
                case FamilyEventModel.Tab.FamilyApply:
                    NetWork.Post(Modules.FamilyApplyModule, new JArray(), 0f, null, false);
                    break;
            }
            // Set at once, before any reply arrives. A late reply for the tab just left still
            // updates its model list but no longer redraws.
            model.currenTab = tab;
        }

        #region Unity Methods
        void Start()
        {

        }

        void Update()
        {

        }
        #endregion

        #region MyRegion

        protected override void InitLinks()
        {
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
        }

        #endregion

        #region EventListeners
        private void OnBackClick()
        {
            SlideOut();
        }
        #endregion


        public void RefreshView()
        {
            // Refreshing only replays the slide-in; list data comes from the tab requests.
            SlideIn();
        }

        public void UpdateData(JArray data)
        {
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => CtrlBase<FamilyEventModel, FamilyEventCtrl>.Close(), 0f);
        }
        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            // Each content's scroll panel gets a depth one above the window panel, so the clipped
            // lists draw over the window's own widgets.
            foreach (var item in contents)
            {
                UIPanel scroll = NGUIUtility.GetChildComponent<UIPanel>(item, "Scroll View");
                scroll.depth = GetComponent<UIPanel>().depth + 1;
            }
            // HideAllVisibleWindow waits until the slide has finished.
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }
        public static void Show()
        {
            Action<GameObject> callback = delegate(GameObject window)
            {
                FamilyEventCtrl ctrl = window.GetComponent<FamilyEventCtrl>();
                ctrl.SlideIn();
                // Setting the toggle value raises onChange, which leads to TabChange and its
                // request. Non-chiefs have no toggles, so they get the event request directly.
                if (FamilyEventModel.isChief)//是军团长，直接显示tab为指定的tab
                {
                    ctrl.tabs[(int)FamilyEventModel.tabToShow].value = true;
                }
                else //不是军团长，强制显示众人军团事件
                {
                    ctrl.TabChange(FamilyEventModel.Tab.FamilyEvent);
                }
            };
            bool needBg = false;
            bool cached = false;
            InstantiateView("Views/FamilyView/FamilyEventView", callback, null, String.Empty, needBg, cached);
        }
        #region 界面更新
        /// <summary>
        /// 更新军团事件
        /// </summary>
        private void UpdateFamilyEventData(JObject jn)
        {
            // The rows sit in the first element of the reply's data array, and the model list is
            // rebuilt from scratch on each reply.
            JToken data = jn["data"][0];
            model.familyEventsList = new List<FamilyEventModel.FamilyEventItem>();
            foreach (JArray jarray in data)
            {
                model.familyEventsList.Add(new FamilyEventModel.FamilyEventItem(jarray));
            }
        }

        /// <summary>
        /// 军团事件列表响应
        /// </summary>
        internal void FamilyEventListEcho(JObject jn)
        {
            UpdateFamilyEventData(jn);
            //如果当前显示的的确实是军团事件
            if (model.currenTab == FamilyEventModel.Tab.FamilyEvent)
            {
                // currenTab doubles as the contents index, matching the order Content0, Content1.
                GameObject go = contents[(int)model.currenTab];
                var items = go.GetComponentInChildren<AdvenceListContent>();
                items.SetData(model.familyEventsList.Cast<object>().ToList());
            }
        }
        #endregion
        #region 军团申请
        /// <summary>
        /// 更新军团申请
        /// </summary>
        private void UpdateFamilyApplyData(JObject jn)
        {
            JToken data = jn["data"][0];
            model.familyApplyList = new List<FamilyEventModel.FamilyApplyItem>();
            foreach (JArray jarray in data)
            {
                model.familyApplyList.Add(new FamilyEventModel.FamilyApplyItem(jarray));
            }
        }

        /// <summary>
        /// 军团申请列表响应
        /// </summary>
        internal void FamilyApplyListEcho(JObject jn)
        {
            UpdateFamilyApplyData(jn);
            //如果当前显示的的确实是军团申请
            if (model.currenTab == FamilyEventModel.Tab.FamilyApply)
            {
                GameObject go = contents[(int)model.currenTab];
                var items = go.GetComponentInChildren<AdvenceListContent>();
                items.SetData(model.familyApplyList.Cast<object>().ToList());
            }

        }


        internal void HandleFamilyApplyEcho(JObject jo)
        {
            // The application id is read from postData[2]. If no loaded application has that id,
            // nothing changes.
            JToken data = jo["postData"];
            string id = (string)data[2];
            FamilyEventModel.FamilyApplyItem item = model.familyApplyList.FirstOrDefault(n => n.id == id);
            // contents[1] is the application panel, used whichever tab is on screen.
            GameObject go = contents[1];
            AdvenceListContent items = go.GetComponentInChildren<AdvenceListContent>();
            if (item != null)
            {
                // Removing from both keeps the model and the displayed list in step without a new
                // request.
                model.familyApplyList.Remove(item);
                items.RemoveItem(item);
            }

        }

        #endregion

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
    }
}
