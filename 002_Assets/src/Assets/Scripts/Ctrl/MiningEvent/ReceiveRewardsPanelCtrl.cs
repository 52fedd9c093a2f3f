/*
 * Shows a titled reward list. Static Show either builds the view and fills it with pop-in
 * animation, or refreshes an already open panel with new data. RefreshView destroys the previous
 * rows, creates one row per item entry stepping 35 units down from the top of the panel, and
 * resets the scroll one frame later. Clicking okBtn calls Hide, which runs the stored static
 * callback and then closes the view.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game
{
    class ReceiveRewardsPanelCtrl : CtrlBase<EventsModel, ReceiveRewardsPanelCtrl>, ICtrlBase
    {
        UILabel titleLbl;
        UIButton okBtn;
        UIButton sureBtn;
        UIPanel itemListPanel;
        string id;
        string title;
        JArray itemsData;
        /// <summary>
        /// Static, so the latest callback passed to UpdateData is the one Hide invokes; it is not
        /// cleared after it runs.
        /// </summary>
        static Action _closedCallBack;
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            okBtn = GetChildUIButton("okBtn");
            itemListPanel = GetChildUIPanel("itemList");
        }

        protected override void InitEventListeners()
        {
            // Only okBtn is wired; OnClick dispatches on the clicked object's name.
            UIEventListener.Get(okBtn.gameObject).onClick += OnClick;
        }
        public void OnClick(GameObject go)
        {
            string name = go.name;
            switch (name)
            {
                case "okBtn":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(JArray data)
        {

        }
        public void UpdateData(string dataId, string dataTitle, JArray dataItemsData, Action closedCallBack)
        {
            id = dataId;
            title = dataTitle;
            itemsData = dataItemsData;
            _closedCallBack = closedCallBack;
        }

        public void RefreshView()
        {
            titleLbl.text = title;

            // Destroy is deferred to the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            foreach (Transform item in itemListPanel.transform)
                UnityEngine.Object.Destroy(item.gameObject);

            Vector2 viewSize = itemListPanel.GetViewSize();
            // Rows start at half the view height, the top edge of the panel's centered view; for a
            // height of 200, rows go to y 100, 65, 30 and so on.
            float curY = viewSize.y / 2 ;

            GameObject itemGo;
            // Each entry is an array: index 0 feeds the icon, and indexes 1 and 3 form the "a × b"
            // label; index 2 is not read.
            foreach (JArray arr in itemsData)
            {
                itemGo = Statics.GetPrefabClone("Views/EventsView/EventItemView");
                itemGo.transform.parent = itemListPanel.transform;
                itemGo.transform.localPosition = new Vector3(5, curY, 0);
                itemGo.transform.localScale = Vector3.one;

                Statics.SetIconIdToUISprite(NGUIUtility.GetChildUISprite(itemGo, "icon").GetComponent<UISprite>(), arr[0].ToString());
                NGUIUtility.GetChildUILabel(itemGo, "text").text = string.Format("{0} × {1}", arr[1].ToString(),
                    arr[3].ToString());
                curY -= 35;
            }
            // ResetPosition waits one frame so the rows created above are included when the scroll
            // bounds are measured.
            StartCoroutine(_rf());
        }

        private System.Collections.IEnumerator _rf()
        {
            yield return null;
            itemListPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        public static void Show(string dataId, string dataTitle, JArray dataItemsData, Action closedCallBack)
        {
            if (ctrl == null)
            {
                // The init action uses the static ctrl rather than its window argument and plays
                // the pop-in animation only on first creation.
                Action<GameObject> initAction = (window) =>
                {
                    ctrl.UpdateData(dataId, dataTitle, dataItemsData, closedCallBack);
                    ctrl.RefreshView();
                    ctrl.DoPopAnimate(true, null);
                };
                InstantiateView("Views/MiningView/ReceiveRewardsPanelView", initAction);
            }
            else
            {
                // An already open panel is refreshed in place without the pop animation.
                ctrl.UpdateData(dataId, dataTitle, dataItemsData, closedCallBack);
                ctrl.RefreshView();
            }
        }
        public void DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        {
            NGUIUtility.PopAnimate(GetChild("bg"), flag, onComplete, during);
        }
        public static void Hide()
        {
            if (ctrl != null)
            {
                // The callback runs before Close, and only while a panel instance exists.
                if (_closedCallBack != null)
                {
                    _closedCallBack();
                }

                Close();
            }

        }

        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }
    }
}
