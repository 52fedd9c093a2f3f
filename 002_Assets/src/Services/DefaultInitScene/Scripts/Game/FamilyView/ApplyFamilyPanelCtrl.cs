/*
 * Shows a scrolling list of families the player can apply to, built from a JArray whose first
 * element is an array of row arrays and whose second element is an integer stored in diamond. Show
 * either creates the view through InstantiateView and fills it in the creation callback, or
 * refreshes the panel that the static ctrl already holds. Every fill goes UpdateData, which
 * rebuilds the row list, then RefreshView, which brings the panel forward. Hide reverses the
 * opening: it restores the other windows, slides the panel down and closes it. The create and
 * search buttons only broadcast notifications that carry diamond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class ApplyFamilyPanelCtrl : CtrlBase<ModelBase, ApplyFamilyPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private UIButton createBtn;
        private UIButton searchBtn;
        /// <summary>
        /// List widget that receives the row models; each object passed to SetData is rendered as
        /// one row.
        /// </summary>
        private AdvenceListContent content;
        private List<ApplyFamilyViewItemModel> list;
        /// <summary>
        /// Set from data[1] at the end of every UpdateData and forwarded with both the
        /// CreateNewFamily and ShowSearchFamilyPanel broadcasts.
        /// </summary>
        private int diamond;
        private bool canRefreshScroll = false;
        private int scrollIndex = 0;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            createBtn = GetChildUIButton("createBtn");
            searchBtn = GetChildUIButton("searchBtn");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");

            list = new List<ApplyFamilyViewItemModel>();
        }  

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(createBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(searchBtn.gameObject).onClick += OnClick;
        }        

        private void OnClick(GameObject e)
        {
            // A click on a disabled button is ignored. All three listeners are buttons, so
            // GetComponent finds a UIButton here.
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            // Dispatch is by GameObject name, so these cases must match the child names looked up
            // in InitLinks.
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "createBtn":
                    Messenger.Broadcast(NotifyTypes.CreateNewFamily, diamond);
                    break;
                case "searchBtn":
                    Messenger.Broadcast(NotifyTypes.ShowSearchFamilyPanel, diamond);
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // data[0] must be an array of arrays. Each row's columns are passed to the model in a
            // different order: column 6 third, column 4 fourth, and columns 2 and 3 fifth and
            // sixth.
            JArray jList = (JArray)data[0];

            // The list object is reused, so it is cleared first; a second Show replaces the rows
            // instead of appending to them.
            list.Clear();
            foreach (JArray item in jList)
            {
                // Column 5 is a bool turned into an int: true gives 1 and false gives 0.
                list.Add(new ApplyFamilyViewItemModel(item[0].ToString(), item[1].ToString(), (int)item[6], item[4].ToString(), (int)item[2], (int)item[3], (bool)item[5] ? 1 : 0, item[7].ToString()));
            }

            // Cast to object because SetData takes a List<object>.
            content.SetData(list.Cast<object>().ToList());

            if(canRefreshScroll)
            {
                if(scrollIndex >= 0)
                {
                }
            }
            else
            {
                canRefreshScroll = true;
            }

            // diamond is read after the rows are already set, so a row count change is visible
            // even if data[1] fails to convert.
            this.diamond = (int)data[1];
        }
        
        public void RefreshView()
        {
            NGUITools.BringForward(base.gameObject);
        }

        public static void Show(JArray data)
        {
            // ctrl is the single static instance from CtrlBase; null means no panel exists yet.
            if (ctrl == null)
            {
                // Relies on ctrl being assigned by the time InstantiateView invokes this callback,
                // because the callback ignores its window argument.
                Action<GameObject> onCreate = delegate(GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();

                    // Other windows are hidden only once the slide-in finishes, so they stay
                    // visible behind the panel while it moves.
                    ctrl.Slide(true, Vector3.up, delegate()
                    {
                        ctrl.HideAllVisibleWindow();
                    },0);                    
                };

                InstantiateView("Views/FamilyView/ApplyFamilyPanelView", onCreate);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {                
                // Other windows are restored before the slide starts, and the panel is brought
                // forward so it stays on top of them while it slides away.
                ctrl.ShowAllVisibleWindow();
                NGUITools.BringForward(ctrl.gameObject);
                // Drops any timer registered under this name before the panel closes.
                Timer.RemoveTimer("ApplyFamilyPanelCtrlScroll");

                ctrl.Slide(false, Vector3.down, delegate()
                {
                    Close();
                },0);
            }
        }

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
