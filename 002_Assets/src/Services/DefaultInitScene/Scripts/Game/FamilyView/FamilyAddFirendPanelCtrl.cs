/*
 * Full-screen list of family members, each with a way to send a friend request. Show passes a
 * JArray whose first element holds the member rows. UpdateData turns each row into a
 * FamilyMembersViewItemModel and hands the list to the list widget; RefreshView only brings the
 * panel forward. The first Show instantiates the view, slides it up and hides the other windows
 * once the slide finishes. Later calls refill the existing panel. The back button restores the
 * other windows, slides the panel down and then closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class FamilyAddFirendPanelCtrl : CtrlBase<ModelBase, FamilyAddFirendPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private AdvenceListContent content;
        /// <summary>
        /// Reused across updates and cleared before each rebuild.
        /// </summary>
        private List<FamilyMembersViewItemModel> list;
        private bool canRefreshScroll = false;
        private int scrollIndex = 0;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");

            list = new List<FamilyMembersViewItemModel>();
        }  

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }        

        private void OnClick(GameObject e)
        {
            // Only backBtn is hooked, so a UIButton is always present here.
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // data[0] must be an array of row arrays; any further elements of data are ignored.
            JArray jList = (JArray)data[0];

            list.Clear();

            foreach (JArray item in jList)
            {
                // Columns 0 to 2 are strings, column 3 is an int and column 4 is a bool. The two
                // empty strings and the Member seat are filled in for every row rather than read
                // from the data.
                list.Add(new FamilyMembersViewItemModel(item[0].ToString(), item[1].ToString(), item[2].ToString(), (int)item[3], string.Empty, string.Empty, FamilySeatType.Member, (bool)item[4]));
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
        }
        
        public void RefreshView()
        {
            NGUITools.BringForward(base.gameObject);
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                Action<GameObject> onCreate = delegate(GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();

                    // Other windows are hidden only after the slide-in completes, so they show
                    // behind the moving panel.
                    ctrl.Slide(true, Vector3.up, delegate()
                    {
                        ctrl.HideAllVisibleWindow();
                    },0);
                };

                InstantiateView("Views/FamilyView/FamilyAddFirendPanelView", onCreate);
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
                // Other windows come back before the slide-out, so they are visible as the panel
                // leaves.
                ctrl.ShowAllVisibleWindow();
                // Drops any timer registered under this name before closing.
                Timer.RemoveTimer("FamilyAddFirendPanelCtrlScroll");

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
