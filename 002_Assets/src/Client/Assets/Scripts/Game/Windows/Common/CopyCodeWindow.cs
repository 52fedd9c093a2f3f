/*
 * Shows a dialog that presents a code string and, when confirmed, copies it and hands it to a
 * callback. Show fills an open dialog in place, or instantiates one and plays its pop-in. Clicks
 * on the OK button or on the block both go through OnClick, which calls the static Hide with or
 * without the callback. Hide plays the pop-out animation on the background and closes the window
 * when that animation completes.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Game;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
    class CopyCodeCtrl : CtrlBase<ModelBase, CopyCodeCtrl>, ICtrlBase {

        UILabel titleLabel;

        UILabel contentLabel;

        UIButton okButton;

        UISprite bg;

        UISprite block;

        private string _title;
        private string _msg;
        private string _codeStr;
        private Action<string> _callback;
        private static Dictionary<string,int> imgdict;

        public CopyCodeCtrl() { 
        }
         void Start () {
	    }

        protected override void InitLinks() {
            titleLabel = GetChildUILabel("titleLabel");
            contentLabel = GetChildUILabel("contentLabel");
            okButton = GetChildUIButton("okButton");
             UISprite buttonSprite = NGUIUtility.GetChildComponent<UISprite>(okButton.gameObject, "Sprite");
            // The OK button sprite depends on the channel: Android and IOS use fuzhi, and any
            // other channel uses goumaiqueding.
            var type = ConfigMapping.It.currentChannnelType;

            switch (type) {
                case ConfigMapping.ChannnelTye.Android :
                case ConfigMapping.ChannnelTye.IOS :
                       
                        buttonSprite.spriteName = "fuzhi";

                    break;
                default:
                    
                        buttonSprite.spriteName = "goumaiqueding";

                    break;
            }
            bg = GetChildUISprite("bg");
            block = GetChildUISprite("block");
        }


        protected override void InitEventListeners() {
            UIEventListener.Get(okButton.gameObject).onClick += OnClick;
            UIEventListener.Get(block.gameObject).onClick += OnClick;

        }

        void OnClick(GameObject e)
        {
            UIButton btn = e.GetComponent<UIButton>();
            if (btn != null && !btn.isEnabled) { //按钮不可用
                return;
            }
            // Dispatches by the clicked object's name, so the children must keep the names
            // okButton and block; any other name does nothing.
            switch (e.name)
            {
                case "okButton":
                    Hide(true);
                    break;
                case "block":
                    Hide(false);                   
                    break;
            }
        }


        public void UpdateData(JArray data) {
        }

        public void UpdateData(string title, string msg, string codeStr, Action<string> callback) {
            _title = title;
            _msg = msg;
            _codeStr = codeStr;
            _callback = callback;

        }

        public void RefreshView() {
            gameObject.BringForward();
            titleLabel.text = _title;
            contentLabel.text = _msg;
        }

        public void DoCallback() { 
            // With no callback, the code is not copied either; otherwise DoCtrlC receives the code
            // before the callback does.
            if(_callback != null){
               Statics.DoCtrlC(_codeStr);
               _callback(_codeStr);
            }
        }

        /// <summary>
        /// Show uses this for the pop-in, and Hide uses it for the pop-out with Close as the
        /// completion handler.
        /// </summary>
        public void DoPopAnimate(bool flag, TweenCallback onComplete) {
            bg.gameObject.PopAnimate(flag, onComplete);
        }

        public static void Show(string title, string msg, string codeStr, Action<string> callback) {
            if (ctrl == null) {
                Action<GameObject> afterInstantiate = window => {
                    // This callback works through the static ctrl, not through the window
                    // argument.
                    ctrl.UpdateData(title, msg, codeStr, callback);
                    ctrl.RefreshView();
                    ctrl.DoPopAnimate(true, null);
                };
                InstantiateView("Views/Common/CopyCodeView", afterInstantiate);
            } else {
                // An open dialog is refreshed without a new pop-in animation.
                ctrl.UpdateData(title, msg, codeStr, callback);
                ctrl.RefreshView();
            }
            
        }

        public static void Hide(bool willDoCallback = false) {
            if (ctrl != null) {
                ctrl.DoPopAnimate(false, () => { Close();});
                // The callback runs in the same call that starts the pop-out, not in that
                // animation's completion handler.
                if (willDoCallback) {
                    ctrl.DoCallback();
                }
            }
            
        }

         void ICtrlBase.DestoryWindow() {
           DestoryWindow();
         }
        string ICtrlBase.Id { get { return Id; } }
    }
}
