/*
 * Shows a pop-up list of board entries taken from a server JArray. Show returns at once when
 * data[0] is an empty array. Otherwise it loads the view prefab, and its callback runs UpdateData,
 * RefreshView and PopUp in that order: parse the entries, build one row per entry, then animate
 * the window in. The OK button and the mask both dismiss the window through PopDown, which closes
 * it from the animation callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using DG.Tweening;

namespace Game
{
    public class InnerBoardModel : ModelBase
    {
        public class BoardItemData
        {
            /// <summary>
            /// Each entry array holds its content at index 0 and its title at index 1, so ["Body",
            /// "Head"] gives sTitle "Head" and sContent "Body".
            /// </summary>
            public BoardItemData(JArray data)
            {
                sTitle = (string)data[1];
                sContent = (string)data[0];
            }

            public string sTitle;
            public string sContent;
        }

        /// <summary>
        /// UpdateData replaces this list on every call, and RefreshView reads it.
        /// </summary>
        public List<BoardItemData> list;
    }

    public class InnerBoardCtrl : CtrlBase<InnerBoardModel, InnerBoardCtrl>, ICtrlBase
    {
        public UISprite container;
        public UISprite mask;

        private UITable Table;
        public UIButton button;
        private UIScrollView SubPanel;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        protected override void InitLinks()
        {
            // Both children are found by name, so these names must match the BoardView prefab.
            Table = this.GetChildComponent<UITable>("Table");
            SubPanel = this.GetChildComponent<UIScrollView>("SubPanel");
        }

        protected override void InitEventListeners()
        {
            // Set replaces any handlers already on the button instead of adding one more.
            EventDelegate.Set(button.onClick, OnOkClick);
            UIEventListener.Get(mask.gameObject).onClick = OnMaskClick;
        }

        private void OnMaskClick(GameObject go)
        {
            PopDown();
        }

        public void UpdateData(JArray data)
        {
            // A fresh list is created, so a repeated call does not keep entries from an earlier
            // call.
            model.list = new List<global::Game.InnerBoardModel.BoardItemData>();
            // data[0] must be a JArray whose items are themselves JArrays; each one becomes a
            // BoardItemData, in order.
            foreach (JArray item in (JArray)data[0])
            {
                model.list.Add(new InnerBoardModel.BoardItemData(item));
            }
        }

        public void RefreshView()
        {
            NGUITools.BringForward(this.gameObject);
            // The row prefab is loaded once and cloned once for each entry.
            GameObject cellItem = Statics.GetUIView("Views/BoardView/BoardItem") as GameObject;
            for (int i = 0; i < model.list.Count; i++)
            {
                InnerBoardModel.BoardItemData data = model.list[i];
                // Rows are added under Table in list order, and existing children are not removed
                // here.
                GameObject go = NGUITools.AddChild(Table.gameObject, cellItem);
                BoardItem item = go.GetComponent<BoardItem>();
                item.UpdateData(data, SubPanel);
            }

            // Layout waits for _refresh instead of running in the same frame as the AddChild
            // calls.
            StartCoroutine(_refresh());
        }

        private void OnOkClick()
        {
            PopDown();
        }

        private IEnumerator _refresh()
        {
            // Waits one frame, then lets Table lay out the rows added by RefreshView and returns
            // the scroll view to its start position.
            yield return null;
            Table.Reposition();
            SubPanel.ResetPosition();
        }

        public static void Show(JArray data)
        {
            // Count() is the LINQ count over the JArray tokens; with no entries no window is
            // created.
            if (((JArray)data[0]).Count() == 0) return;
            Action<GameObject> cb = (window) =>
            {
                var c = window.GetComponent<InnerBoardCtrl>();
                c.UpdateData(data);
                c.RefreshView();
                c.PopUp();
            };

            InstantiateView("Views/BoardView/BoardView", cb);
        }

        public void PopDown()
        {
            // Close is passed as the animation callback, so the window stays until the closing
            // animation has run.
            container.gameObject.PopAnimate(false, () =>
            {
                Close();
            });
        }

        public void PopUp()
        {
            container.gameObject.PopAnimate();
        }

        /// <summary>
        /// The explicit interface members forward to the members inherited from CtrlBase.
        /// </summary>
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
