/*
 * Shows the ladder battle-report list. Show instantiates the view and UpdateData fills the model
 * from data[0]; the list widget gets its rows only when SlideIn finishes. The back button restores
 * the other windows, slides this one out and closes it.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using Game;
using System.Linq;

namespace Game
{
    public class TianTiReportCtrl : CtrlBase<TianTiReportModel, TianTiReportCtrl>, ICtrlBase
    {

        protected override void InitLinks()
        {
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, new EventDelegate.Callback(OnBackClick));
        }

        void OnBackClick()
        {
            SlideOut();
        }

        /// <summary>
        /// Rows are passed as object, and TianTiReportItem.UpdateData casts each one back to
        /// TianTiReportModel.TianTiReportItem.
        /// </summary>
        public void RefreshView()
        {
            AdvenceListContent list = GetComponentInChildren<AdvenceListContent>();
            list.SetData(model.list.Cast<object>().ToList());
        }

        /// <summary>
        /// Items keep server order, and unlike the rank window no position number is added. Each
        /// call replaces the previous list with a new one.
        /// </summary>
        public void UpdateData(JArray data)
        {
            JToken list = data[0];
            model.list = new System.Collections.Generic.List<TianTiReportModel.TianTiReportItem>();
            foreach (JArray rank in (JArray)list)
            {
                model.list.Add(new TianTiReportModel.TianTiReportItem(rank));
            }
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }

        public static void Show(JArray data)
        {
            Action<GameObject> onLoadSuccess = window =>
            {
                TianTiReportCtrl ctrl = window.GetComponent<TianTiReportCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            InstantiateView("Views/TianTiView/TianTiReportView", onLoadSuccess, null);
        }


    }
}
