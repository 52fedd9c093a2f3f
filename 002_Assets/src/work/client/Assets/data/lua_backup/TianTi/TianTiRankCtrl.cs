/*
 * Shows the ladder ranking list. Show instantiates the view and stores the server rows through
 * UpdateData; the list widget gets its rows only when SlideIn's animation completes. The back
 * button restores the other windows, slides this one out and closes it.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Game
{
    public class TianTiRankCtrl : CtrlBase<TianTiRankModel, TianTiRankCtrl>, ICtrlBase
    {
        
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void InitLinks()
        {
        }

        protected override void InitEventListeners()
        {
            // The back button is found by name when listeners are set up; InitLinks caches
            // nothing.
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, new EventDelegate.Callback(OnBackClick));
        }

        void OnBackClick()
        {
            SlideOut();
        }

        /// <summary>
        /// Each model item is passed as object to AdvenceListContent.SetData.
        /// TianTiRankItem.UpdateData casts each row back to TianTiRankModel.TianTiRankItem, so the
        /// element type must match.
        /// </summary>
        public void RefreshView()
        {
            AdvenceListContent list = GetComponentInChildren<AdvenceListContent>();
            list.SetData(model.list.Cast<object>().ToList());
        }

        /// <summary>
        /// Rank numbers come from list position, starting at 1, not from the server data, so the
        /// third entry gets rankNumber 3. data[0] must be a JArray, or the cast throws.
        /// </summary>
        public void UpdateData(JArray data)
        {
            JToken list = data[0];
            model.list = new System.Collections.Generic.List<TianTiRankModel.TianTiRankItem>();
            int i = 0;
            foreach (JArray rank in (JArray)list)
            {
                ++i;
                model.list.Add(new TianTiRankModel.TianTiRankItem(rank)
                {
                    rankNumber = i
                });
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
                // Filling the list in the completion callback means it is populated only once the
                // window is in place.
                RefreshView();
            });
        }

        public static void Show(JArray data)
        {
            Action<GameObject> onLoadSuccess = window =>
            {
                TianTiRankCtrl ctrl = window.GetComponent<TianTiRankCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            InstantiateView("Views/TianTiView/TianTiRankView", onLoadSuccess, null);
        }


    }
}
