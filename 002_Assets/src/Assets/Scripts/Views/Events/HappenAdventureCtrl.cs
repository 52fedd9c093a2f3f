/*
 * Shows a single shared two-button confirmation popup with a title, body text and configurable
 * button label sprites, and routes button presses to the caller's callbacks. If none is open, Show
 * opens the view under an empty name, and the open callback runs UpdateData, RefreshView and the
 * pop-in animation. If one is already open, Show replaces the data and refreshes without
 * animating. OK runs its callback and leaves the popup open, while Cancel runs its callback and
 * then hides the popup. Hide plays the pop-out animation and closes the window only when that
 * finishes.
 */
using DG.Tweening.Core;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Game
{
    class HappenAdventureCtrl : CtrlBase<ModelBase, HappenAdventureCtrl>, ICtrlBase
    {

        UISprite bg;
        UISprite block;
        UILabel TitleLabel;
        UILabel ContentLabel;
        UIButton OKButton;
        UISprite OKButtonSprite;
        UIButton CancelButton;
        UISprite CancelButtonSprite;

        string _title;
        string _context;
        Action _okCallback;
        Action _cancelCallback;
        /// <summary>
        /// Sprite names applied to the two button label sprites. Show defaults them to
        /// "goumaiqueding" and "text_quxiao".
        /// </summary>
        string okBtnAprite;
        string cancelBtnAprite;

        /// <summary>
        /// Links UI
        /// </summary>
        protected override void InitLinks()
        {
            bg = GetChildUISprite("bg");
            block = GetChildUISprite("block");
            TitleLabel = GetChildUILabel("TitleLabel");
            ContentLabel = GetChildUILabel("ContentLabel");
            OKButton = GetChildUIButton("OKButton");
            OKButtonSprite = GetChildUISprite("OKButtonSprite");
            CancelButton = GetChildUIButton("CancelButton");
            CancelButtonSprite = GetChildUISprite("CancelButtonSprite");
            
        }
        /// <summary>
        /// Init EventListeners
        /// </summary>
        protected override void InitEventListeners()
        {
            // The block sprite is wired to the same handler, but its name matches no case there,
            // so clicking it does nothing in the handler.
            UIEventListener.Get(block.gameObject).onClick += OnClick;
            UIEventListener.Get(OKButton.gameObject).onClick += OnClick;
            UIEventListener.Get(CancelButton.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            var btn = e.GetComponent<UIButton>();
            // Disabled buttons are ignored. Objects without a UIButton, such as block, pass this
            // check.
            if (btn != null && !btn.isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "OKButton":
                    // Only the callback runs here. The popup stays open unless the callback or a
                    // later call to Hide closes it.
                    if (_okCallback != null)
                    {
                        _okCallback();
                    }
                    break;
                case "CancelButton":
                    if (_cancelCallback != null)
                    {
                        // The cancel callback runs before the hide animation starts.
                        _cancelCallback();
                    }
                    Hide();
                    break;
            }
        }


        /// <summary>
        /// update local data only for refresh view
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(JArray data)
        {

        }
        /// <summary>
        /// update the local data only for refresh view
        /// </summary>
        public void UpdateData(string title, string context, Action okcallback, Action cancelcallback, string okbtnsprite, string cancelbtnsprite)
        {
            _title = title;
            _context = context;
            _okCallback = okcallback;
            _cancelCallback = cancelcallback;

            okBtnAprite = okbtnsprite;
            cancelBtnAprite = cancelbtnsprite;
        }
        /// <summary>
        /// refresh view
        /// </summary>
        public void RefreshView()
        {
            // Raises the popup's widget depth so it draws above other widgets, including when an
            // existing instance is refreshed.
            NGUITools.BringForward(gameObject);
            TitleLabel.text = _title;
            ContentLabel.text = _context;
            OKButtonSprite.spriteName = okBtnAprite;
            CancelButtonSprite.spriteName = cancelBtnAprite;
        }

        #region show hide view

        /// <summary>
        /// show the view with animation or not
        /// </summary>
        /// <param name="flag"></param>
        public void DoPopAnimate(bool flag , TweenCallback onComplete)
        {
            NGUIUtility.PopAnimate(bg.gameObject, flag, onComplete);
        }

        public static void Show(string title, string context, Action okcallback, Action cancelcallback,
            string okbtnsprite = "goumaiqueding", string cancelbtnsprite = "text_quxiao")
        {
            // Keeps at most one instance: when the static ctrl is set, Show updates it in place
            // instead of creating another.
            if (ctrl == null)
            {
                // Reads the static ctrl, so it depends on the base class having set ctrl by the
                // time the view opens.
                Action<GameObject> openAction = window =>
                {
                    //update data
                    ctrl.UpdateData(title, context, okcallback, cancelcallback, okbtnsprite, cancelbtnsprite);
                    //refresh
                    ctrl.RefreshView();
                    //do anim
                    ctrl.DoPopAnimate(true, null);
                };
                // The empty name keeps this a single unnamed window, and Hide closes it by that
                // same empty name.
                string viewName = string.Empty;
                InstantiateView("Views/EventsView/HappenAdventureView", openAction, null, viewName);
            }
            else
            {
                ctrl.UpdateData(title, context, okcallback, cancelcallback, okbtnsprite, cancelbtnsprite);
                ctrl.RefreshView();
            }
        }
        /// <summary>
        /// hide the view with animation
        /// </summary>
        public static void Hide()
        {
            if (ctrl != null)
            {
                // Close runs in the completion callback, so the window stays in place until the
                // pop-out tween finishes.
                ctrl.DoPopAnimate(false, new TweenCallback(() =>
                    {
                        Close(string.Empty);
                    }));
            }
        }
        #endregion

    }
}
