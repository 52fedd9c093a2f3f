/*
 * Popup that shows one family's name, level, leader, member count and message, and lets the player
 * ask to join it. Show takes a seven-element JArray in the order UpdateData reads and either
 * instantiates the view or refreshes the existing static ctrl. The first opening plays a pop
 * animation on the bg sprite; a refresh does not. The join button broadcasts ApplyJoinFamily with
 * the stored id. Clicking the block sprite hides the popup by popping it out and then closing it.
 */
using System;
using DG.Tweening.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class ApplyJoinFamilyPanelCtrl : CtrlBase<ModelBase, ApplyJoinFamilyPanelCtrl>, ICtrlBase
    {
        private UIButton joinBtn;
        private UISprite bg;
        /// <summary>
        /// Clicking this sprite closes the popup.
        /// </summary>
        private UISprite block;
        private UILabel titleLabel;
        private UILabel leaderNameLabel;
        private UILabel numLabel;
        private UILabel msgLabel;

        private string id;
        private string familyName;
        private int lv;
        private string leaderName;
        private int current;
        private int max;
        private string msg;

        protected override void InitLinks()
        {
            joinBtn = GetChildUIButton("joinBtn");
            bg = GetChildUISprite("bg");
            block = GetChildUISprite("block");
            titleLabel = GetChildUILabel("titleLabel");
            leaderNameLabel = GetChildUILabel("leaderNameLabel");
            numLabel = GetChildUILabel("numLabel");
            msgLabel = GetChildUILabel("msgLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(joinBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(block.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            UIButton btn = e.GetComponent<UIButton>();
            // The null check lets the block sprite, which need not carry a UIButton, reach the
            // switch. Only disabled buttons are skipped.
            if (btn != null && !btn.isEnabled)
                return;

            switch (e.name)
            {
                case "joinBtn":
                    // Only broadcasts; the popup stays open.
                    Messenger.Broadcast(NotifyTypes.ApplyJoinFamily, id);
                    break;
                case "block":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Fixed positions 0 to 6. The int casts at 2, 4 and 5 throw if those entries are not
            // numeric.
            id = data[0].ToString();
            familyName = data[1].ToString();
            lv = (int)data[2];
            leaderName = data[3].ToString();
            current = (int)data[4];
            max = (int)data[5];
            msg = data[6].ToString();
        }

        public void RefreshView()
        {
            // Brought forward on every refresh, so a reused popup returns to the front.
            NGUITools.BringForward(base.gameObject);
            titleLabel.text = string.Format("{0} LV{1}", familyName, lv);
            leaderNameLabel.text = string.Format(Localization.Get("zuzhang")+": {0}", leaderName);
            numLabel.text = string.Format(Localization.Get("renshu")+": {0} / {1}", current, max);
            msgLabel.text = msg;
        }

        /// <summary>
        /// Animates only the bg sprite; onComplete may be null when nothing should follow.
        /// </summary>
        public void DoPopAnimate(bool flag, TweenCallback onComplete)
        {
            NGUIUtility.PopAnimate(bg.gameObject, flag, onComplete);
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                Action<GameObject> onCreate = delegate(GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    // A null callback: nothing runs after the pop-in.
                    ctrl.DoPopAnimate(true, null);                    
                };

                InstantiateView("Views/FamilyView/ApplyJoinFamilyPanelView", onCreate);
            }
            else
            {
                // A popup that is already open is refilled in place, with no animation.
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                // Close waits until the pop-out animation completes, so the popup stays visible
                // while it shrinks.
                ctrl.DoPopAnimate(false, delegate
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
            get
            {
                return Id;
            }
        }
    }
}
