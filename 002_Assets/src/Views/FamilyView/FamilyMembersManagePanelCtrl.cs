/*
 * Drives the family member management window. Show builds or refills the view. UpdateData turns
 * the member rows into FamilyMembersViewItemModel entries for the scroll list, and RefreshView
 * writes the member count. Button clicks are dispatched by GameObject name to message broadcasts
 * or to Hide, which restores the other windows and slides this one down before closing it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class FamilyMembersManagePanelCtrl : CtrlBase<ModelBase, FamilyMembersManagePanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private UIButton setMsgBtn;
        private UIButton setSeatBtn;

        private AdvenceListContent content;
        private List<FamilyMembersViewItemModel> list;
        private UILabel memberNumLabel;

        private int currentNum;
        private int maxNum;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            setMsgBtn = GetChildUIButton("setMsgBtn");
            setSeatBtn = GetChildUIButton("setSeatBtn");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");
            list = new List<FamilyMembersViewItemModel>();
            memberNumLabel = GetChildUILabel("memberNumLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(setMsgBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(setSeatBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            // Unmatched names fall through silently, so button names must match the prefab.
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "setMsgBtn":
                    Messenger.Broadcast(NotifyTypes.CallEditFamilyMsgData);
                    break;
                case "setSeatBtn":
                    Messenger.Broadcast(NotifyTypes.CallFamilySetSeatData);
                    break;
            }
        }

        /// <summary>
        /// data[0] is an array of member rows, data[1] the current member count and data[2] the
        /// maximum. The local list is the incoming rows; this.list is the field.
        /// </summary>
        public void UpdateData(JArray data)
        {
            var list = (JArray) data[0];
            this.list.Clear();
            foreach (JArray item in list)
            {
                // Each row supplies indexes 0 to 3, the two remaining strings are left empty and
                // every entry gets FamilySeatType.Member. This order differs from
                // FamilyMembersPanelCtrl.UpdateData, which fills the same constructor from indexes
                // 0, 2, 1, 5, 3 and 4.
                this.list.Add(new FamilyMembersViewItemModel(item[0].ToString(), item[1].ToString(), item[2].ToString(),(int)item[3],"","", FamilySeatType.Member));
            }
            // An empty data[0] passes an empty list.
            content.SetData(this.list.Cast<object>().ToList());

            currentNum = (int) data[1];
            maxNum = (int) data[2];
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            // With 12 of 30 members, the label reads the localized prefix followed by ": 12 / 30".
            memberNumLabel.text = string.Format(Localization.Get("renshu") + ": {0} / {1}", currentNum, maxNum);
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                System.Action<GameObject> action = window =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/FamilyView/FamilyMembersManagePanelView", action);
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
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
