/*
 * Drives a ranking window with three tabs, each backed by a list cached in the model. Show loads
 * the view, slides it in and selects the tab given by RankModel.tabToShow. Selecting a tab posts a
 * request for that tab's list, but only while the cached list is still null. Each Echo method
 * parses a reply JObject into the model and repaints its content only if that tab is still
 * current. The contents array is indexed 0, 1 and 2 by the Power, Progress and Union echoes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
namespace Game
{
    public class RankCtrl : CtrlBase<RankModel,RankCtrl>, ICtrlBase
    {
        #region UI声明开始
        [HideInInspector]
        UIToggle[] tabs;
        [HideInInspector]
        public GameObject[] contents;
        private UISprite ScrollSprite;
        #endregion

        /// <summary>
        /// Top anchor offsets for ScrollSprite. The high value is used only on the Union tab when
        /// there is no own union row; every other case uses the low value.
        /// </summary>
        private int highScrollBackground = -124;
        private int lowScrollBackground = -282;

        void Awake()
        {
            base.Awake();
            InitTab();
        }

        void InitTab()
        {
            GameObject tabRoot = GetChild("Tabs");
            tabs = tabRoot.GetComponentsInChildren<UIToggle>();
            contents = new GameObject[] { GetChild("Content0"), GetChild("Content1"), GetChild("Content2") };
            foreach (UIToggle tab in tabs)
            {
                // Every toggle shares one callback, and OnTabChange reads UIToggle.current to tell
                // them apart.
                EventDelegate.Add(tab.onChange, new EventDelegate.Callback(OnTabChange));
            }
        }

        void OnTabChange()
        {
            // onChange also fires for the toggle being switched off, so only the toggle turning on
            // goes further.
            if (UIToggle.current.value)
            {
                Regex regex = new Regex("Tab(\\d+)");
                // For a toggle named "Tab2", the group is "2" and index becomes 2, which is cast
                // straight to RankModel.Tab. Toggle names must therefore carry the enum value,
                // because a name without digits leaves an empty group that Convert.ToInt16 cannot
                // parse.
                short index = Convert.ToInt16(regex.Match(UIToggle.current.name).Groups[1].ToString());
                switch ((RankModel.Tab)index)
                {
                    case RankModel.Tab.Power:
                        // The request is sent only on the first visit. Once a reply fills the
                        // list, later visits to this tab send nothing.
                        if (model.powerList == null)
                        {
                            NetWork.Post(Modules.PowerRankList, new Newtonsoft.Json.Linq.JArray(), 1f, null, false);
                        }
                        ScrollSprite.topAnchor.absolute = lowScrollBackground;
                        break;
                    case RankModel.Tab.Progress:
                        if (model.progressList == null)
                        {
                            NetWork.Post(Modules.ProgessRankList, new Newtonsoft.Json.Linq.JArray(), 1f, null, false);
                        }
                        ScrollSprite.topAnchor.absolute = lowScrollBackground;
                        break;
                    case RankModel.Tab.Union:
                        // While the union list is not loaded, the anchor is left unchanged here;
                        // UnionRankListEcho sets it when no own union arrives.
                        if (model.unionList == null)
                        {
                            NetWork.Post(Modules.UnionRankList, new Newtonsoft.Json.Linq.JArray(), 1f, null, false);
                        }
                        else if (model.ownUnion == null)
                        {
                            ScrollSprite.topAnchor.absolute = highScrollBackground;
                        }
                        else
                        {
                            ScrollSprite.topAnchor.absolute = lowScrollBackground;
                        }
                        break;
                }
                // Recorded after the switch. The echo methods compare against this value to decide
                // whether to repaint.
                model.currenTab = (RankModel.Tab)index;
            }
        }
        #region 生命周期开始
		
			
        void Start()
        {
        }
			
			
        void Update()
        {
        }
			
			#endregion
			#region Init开始

        protected override void InitLinks()
        {
            ScrollSprite = this.GetChildComponent<UISprite>("ScrollSprite");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, new EventDelegate.Callback(OnBackClick));
        }

        #endregion
			
        void OnBackClick()
        {
            SlideOut();
        }

        public void RefreshView()
        {
            // Refreshing only replays the slide-in; content is filled by the echo methods.
            SlideIn();
        }

        public void UpdateData(Newtonsoft.Json.Linq.JArray data)
        {
        }
			
        public void SlideOut()
        {
            // Other windows are restored before the slide starts, and this window closes only once
            // the slide-out finishes.
            ShowAllVisibleWindow();
            NGUITools.BringForward(base.gameObject);
            Slide(false, Vector3.down, delegate () {
                Close(string.Empty);
            }, 0f);
        }
			
        public void SlideIn()
        {
            NGUITools.BringForward(base.gameObject);
            foreach (GameObject content in contents)
            {
                // Each content's Scroll View panel is placed one depth above the window's own
                // panel so the list draws over it. For example, a window depth of 10 gives the
                // list a depth of 11.
                NGUIUtility.GetChildComponent<UIPanel>(content.gameObject, "Scroll View").depth = base.GetComponent<UIPanel>().depth + 1;
            }
            Slide(true, Vector3.up, delegate () {
                HideAllVisibleWindow();
            }, 0f);
        }
			
        public static void Show()
        {
            Action<GameObject> onLoaded = delegate (GameObject window) {
                RankCtrl rankCtrl = window.GetComponent<RankCtrl>();
                rankCtrl.SlideIn();
                // Setting value to true raises onChange. OnTabChange then runs and may request
                // that tab's list.
                rankCtrl.tabs[(int)RankModel.tabToShow].value = true;
            };
            InstantiateView("Views/RankView/RankView", onLoaded, null, string.Empty, false, false);
        }

        void UpdatePowerRankData(Newtonsoft.Json.Linq.JObject jn)
        {
            // Reply layout: data[0] is an array of row arrays and data[1] is the player's own row.
            // List rows are built with true and the own row with false.
            Newtonsoft.Json.Linq.JToken rows = jn["data"][0];
            // A new list replaces the old one on every reply, so repeated replies do not append.
            model.powerList = new List<RankModel.PowerRankItem>();
            foreach (Newtonsoft.Json.Linq.JArray row in rows)
            {
                model.powerList.Add(new RankModel.PowerRankItem(row, true));
            }
            model.ownPower = new RankModel.PowerRankItem((Newtonsoft.Json.Linq.JArray)jn["data"][1], false);
        }

        internal void PowerRankListEcho(Newtonsoft.Json.Linq.JObject jn)
        {
            UpdatePowerRankData(jn);
            // The data is stored whatever tab is showing, but the widgets are updated only when
            // Power is the current tab.
            if (model.currenTab == RankModel.Tab.Power)
            {
                GameObject content = contents[0];
                AdvenceListContent listContent = content.GetComponentInChildren<AdvenceListContent>();
                PowerRankItem ownItem = NGUIUtility.GetChildComponent<PowerRankItem>(content, "PowerRankItem");
                // SetData takes a List of object, so the typed items are cast one by one.
                listContent.SetData(model.powerList.Cast<object>().ToList());
                ownItem.UpdateData(model.ownPower);
                ownItem.RefreshView();
            }
        }

        void UpdateProgressRankData(Newtonsoft.Json.Linq.JObject jn)
        {
            Newtonsoft.Json.Linq.JToken rows = jn["data"][0];
            model.progressList = new List<RankModel.ProgressRankItem>();
            foreach (Newtonsoft.Json.Linq.JArray row in rows)
            {
                model.progressList.Add(new RankModel.ProgressRankItem(row, true));
            }
            model.ownProgress = new RankModel.ProgressRankItem((Newtonsoft.Json.Linq.JArray)jn["data"][1], false);
        }

        internal void ProgressRankListEcho(Newtonsoft.Json.Linq.JObject jn)
        {
            UpdateProgressRankData(jn);
            if (model.currenTab == RankModel.Tab.Progress)
            {
                GameObject content = contents[1];
                AdvenceListContent listContent = content.GetComponentInChildren<AdvenceListContent>();
                ProgressRankItem ownItem = NGUIUtility.GetChildComponent<ProgressRankItem>(content, "ProgressRankItem");
                listContent.SetData(model.progressList.Cast<object>().ToList());
                ownItem.UpdateData(model.ownProgress);
                ownItem.RefreshView();
            }
        }

        void UpdateUnionRankData(Newtonsoft.Json.Linq.JObject jn)
        {
            Newtonsoft.Json.Linq.JToken rows = jn["data"][0];
            model.unionList = new List<RankModel.UnionRankItem>();
            foreach (Newtonsoft.Json.Linq.JArray row in rows)
            {
                model.unionList.Add(new RankModel.UnionRankItem(row, true));
            }
            // data[1] may be JSON null or an empty array. In that case ownUnion is not assigned
            // and keeps whatever value it had.
            if (jn["data"][1].Type != Newtonsoft.Json.Linq.JTokenType.Null && jn["data"][1].Count() > 0)
            {
                model.ownUnion = new RankModel.UnionRankItem((Newtonsoft.Json.Linq.JArray)jn["data"][1], false);
            }
        }

        internal void UnionRankListEcho(Newtonsoft.Json.Linq.JObject jn)
        {
            UpdateUnionRankData(jn);
            if (model.currenTab == RankModel.Tab.Union)
            {
                GameObject content = contents[2];
                AdvenceListContent listContent = content.GetComponentInChildren<AdvenceListContent>();
                UnionRankItem ownItem = NGUIUtility.GetChildComponent<UnionRankItem>(content, "UnionRankItem");
                if (model.ownUnion == null)
                {
                    // With no own union, the own row is hidden, and both the list panel and the
                    // background move up to the offsets used for that case.
                    ownItem.gameObject.SetActive(false);
                    UIPanel panel = content.GetComponentInChildren<UIPanel>();
                    panel.topAnchor.absolute = -135;
                    ScrollSprite.topAnchor.absolute = highScrollBackground;
                }
                else
                {
                    ownItem.UpdateData(model.ownUnion);
                    ownItem.RefreshView();
                }
                listContent.SetData(model.unionList.Cast<object>().ToList());
            }
        }

        /// <summary>
        /// The explicit interface members forward to the CtrlBase implementations.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            base.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
