/*
 * Runs the popup for buying strength. Show either refreshes the window that is already open, found
 * through the static ctrl, or builds the view, loads the data and pops it up. Pressing the buy
 * button asks the server for fill information. FillStrengthInfoEcho then shows an alert, or shows
 * a confirm dialog whose callback posts the actual purchase. The close button and the mask both
 * play the shrink animation and close the window only when it ends.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace Game
{
    public class BuyStrengthCtrl : CtrlBase<BuyStrengthModel, BuyStrengthCtrl>, ICtrlBase
    {
        private UIButton button;
        private UnityEngine.GameObject bg;
        private UIButton FillStengthButton;
        private UnityEngine.GameObject maskSrpite;

        public BuyStrengthCtrl()
        {
        }

        private void Start()
        {
        }
        protected override void InitLinks()
        {
            button = GetChildUIButton("Button");
            maskSrpite = GetChild("MaskSprite");
            bg = GetChild("BG");
            // The buy button sits under BG/Item1, so it scales with the animated background.
            FillStengthButton = NGUIUtility.GetChildUIButton(NGUIUtility.GetChild(bg, "Item1", false), "buyBtn");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(button.onClick, PopDown);
            EventDelegate.Add(FillStengthButton.onClick, FillStength);
            // A click on the mask closes the popup the same way the close button does.
            UIEventListener.Get(maskSrpite).onClick += OnMaskClick;
        }

        private void OnMaskClick(UnityEngine.GameObject go)
        {
            PopDown();
        }

        private void FillStength()
        {
            // Sends only the information request, with no arguments. The purchase itself is posted
            // later from FillStrengthInfoEcho's confirm callback.
            NetWork.Post(Modules.FillStrengthInfo, new JArray());
        }

        private void Update()
        {
        }

        private void PopDown()
        {
            // Close runs in the animation's completion callback, so the window stays until the
            // shrink finishes.
            NGUIUtility.PopAnimate(bg, false, () => { Close(); });
            
        }

        private void PopUp()
        {
            // The window is raised above other NGUI windows before the grow animation starts.
            NGUITools.BringForward(gameObject);
            NGUIUtility.PopAnimate(bg, true);
        }

        public void UpdateData(JArray data)
        {
            // The list is replaced on every call, so repeated Show calls do not pile up items. The
            // expected shape is [[item, item, ...]], where each inner array is parsed by Item.
            model.list = new List<BuyStrengthModel.Item>();
            foreach (var item in (JArray)data[0])
            {
                model.list.Add(new BuyStrengthModel.Item((JArray)item));
            }
        }

        public void RefreshView()
        {
            // Only the first item is displayed, in the Item2 child. An empty list leaves that
            // child as it was.
            if (model.list.Count > 0)
            {
                var item = GetChildComponent<MineGoodItem>("Item2");
                item.UpdateData(model.list[0]);
                item.RefreshView(MineGoodItem.Type.Strength);
            }
        }

        public static void Show(JArray data)
        {
            // If the window is already open, its data is refreshed in place and PopUp is not
            // played again.
            if (ctrl != null)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
            else
            {
                Action<UnityEngine.GameObject> build = window =>
                {
                    var c = window.GetComponent<BuyStrengthCtrl>();
                    // UpdateData has to run before RefreshView, which reads model.list.
                    c.UpdateData(data);
                    c.RefreshView();
                    c.PopUp();
                };
                InstantiateView("Views/MiningView/BuyStrengthView", build);
            }
        }

        internal void FillStrengthInfoEcho(JArray da)
        {
            // Expects the shape [[bool, string]]. For example, [[true, text]] shows a confirm with
            // that text, and [[false]] shows the alert.
            var result = da[0];
            var isSuccess = (bool)result[0];
            if (!isSuccess)
            {
                AlertCtrl.Show(Localization.Get("tlym"));
            }
            else
            {
                // FillStrength is posted only when the player accepts the confirm dialog.
                ConfirmCtrl.Show((string)result[1], () =>
                {
                    NetWork.Post(Modules.FillStrength, new JArray());
                });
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
