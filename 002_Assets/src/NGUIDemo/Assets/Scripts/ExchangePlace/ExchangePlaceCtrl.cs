/*
 * Keeps an exchange window's model filled from a JSON array and its grid redrawn from that model:
 * UpdateData turns each row into an ExchangePlaceModel.Item, and RefreshView rebuilds one cloned
 * row view per Item. Show either refreshes an already open controller in place, or instantiates
 * the window and fills, draws and slides it in from the load callback. SlideIn hides the other
 * visible windows when its slide ends; SlideOut shows them again first, then slides down and
 * closes.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 兑换所界面
    /// </summary>
    public class ExchangePlaceCtrl : CtrlBase<ExchangePlaceModel, ExchangePlaceCtrl>, ICtrlBase
    {
        [HideInInspector] public ExchangeItem selectedItem;
        private UIButton backButton;
        private UIGrid grid;

        protected override void InitLinks()
        {
            backButton = GetChildUIButton("BackButton");
            grid = GetChildComponent<UIGrid>("Grid");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, SlideOut);
        }

        //每行：[type, 今日可兑换次数, iconId, 描述]
        public void UpdateData(JArray data)
        {
            // A fresh list replaces the old one, so repeated calls never accumulate rows.
            model.list = new List<ExchangePlaceModel.Item>();
            // The typed foreach casts each element, so a row that is not an array throws
            // InvalidCastException.
            foreach (JArray item in data)
            {
                model.list.Add(new ExchangePlaceModel.Item(item));
            }
        }

        public void RefreshView()
        {
            // Runs backwards because detaching shifts the indexes; children are detached before
            // Destroy, which only takes effect at frame end, so Reposition below lays out just the
            // new rows.
            for (int c = grid.transform.childCount - 1; c >= 0; c--)
            {
                Transform tran = grid.transform.GetChild(c);
                tran.parent = null;
                Destroy(tran.gameObject);
            }
            for (int i = 0; i < model.list.Count; i++)
            {
                GameObject row = Statics.GetPrefabClone("Views/ExchangePlaceView/ExchangeItemView");
                row.name = "ExchangeItemView_" + i;
                NGUIUtility.SetParent(grid.transform, row.transform);
                ExchangeItem item = row.GetComponent<ExchangeItem>();
                item.UpdateData(model.list[i]);
                item.RefreshView();
            }
            grid.Reposition();
        }

        public static void Show(JArray data)
        {
            if (ctrl != null)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                return;
            }
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            InstantiateView("Views/ExchangePlaceView/ExchangePlaceView", onLoad);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(this.gameObject);
            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);
            Slide(true, Vector3.up, delegate
            {
                HideAllVisibleWindow();
            });
        }

        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
