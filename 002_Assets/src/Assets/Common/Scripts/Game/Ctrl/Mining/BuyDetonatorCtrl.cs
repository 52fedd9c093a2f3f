/*
 * Runs the detonator purchase popup. Show refreshes an open window in place, or loads the view and
 * then fills it and pops it up. UpdateData turns the JSON array into model items, and RefreshView
 * hands each item to its widget. Closing plays the background animation first and calls Close when
 * it ends.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game
{
    public class BuyDetonatorCtrl : CtrlBase<BuyDetonatorModel, BuyDetonatorCtrl>, ICtrlBase
    {
        private UIButton button;
        private UnityEngine.GameObject bg;
        private UnityEngine.GameObject maskSrpite;

        protected override void InitLinks()
        {
            button = GetChildUIButton("Button");
            maskSrpite = GetChild("MaskSprite");
            bg = GetChild("BG");
        }

        protected override void InitEventListeners()
        {
            // The button and the mask sprite both close the popup.
            EventDelegate.Add(button.onClick, PopDown);
            UIEventListener.Get(maskSrpite).onClick += go => PopDown();
        }

        private void PopDown()
        {
            // Close runs only in the animation's completion callback, so the window stays until
            // the pop-out finishes.
            NGUIUtility.PopAnimate(bg, false, () => { Close(); });
        }

        private void PopUp()
        {
            // The window is brought forward before the animation so it draws above other views.
            NGUITools.BringForward(gameObject);
            NGUIUtility.PopAnimate(bg, true);
        }

        public void UpdateData(JArray data)
        {
            // A new list replaces the old one, so items from earlier data do not remain.
            model.list = new List<BuyDetonatorModel.Item>();
            // data[0] must be an array of arrays; each inner array is parsed by Item's
            // constructor.
            foreach (var item in (JArray)data[0])
            {
                model.list.Add(new BuyDetonatorModel.Item((JArray)item));
            }
        }

        //每种雷管对应界面上的"Item1"、"Item2"……
        public void RefreshView()
        {
            for (int i = 0; i < model.list.Count; i++)
            {
                var item = GetChildComponent<MineGoodItem>("Item" + (i + 1));
                item.UpdateData(model.list[i]);
                item.RefreshView(MineGoodItem.Type.Detonator);
            }
        }

        public static void Show(JArray data)
        {
            // When an instance already exists, the data is refreshed without another pop-up
            // animation.
            if (ctrl != null)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
            else
            {
                // Runs on the window that InstantiateView passes back, so the pop-up plays only
                // after the data is shown.
                Action<UnityEngine.GameObject> build = window =>
                {
                    var c = window.GetComponent<BuyDetonatorCtrl>();
                    c.UpdateData(data);
                    c.RefreshView();
                    c.PopUp();
                };
                InstantiateView("Views/MiningView/BuyDetonatorView", build);
            }
        }

        /// <summary>
        /// The explicit interface members forward to the base class's members of the same name.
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
