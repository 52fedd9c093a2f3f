/*
 * Shows a confirmation popup for a retroactive sign-in. Show always creates the view. UpdateData
 * then stores the day, the costs and the reward lines from the server array, and RefreshView
 * writes them into the labels. The ok button posts a StartRetroactive request. Cancel, or a click
 * on the block sprite, plays the pop-out animation and closes the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DG.Tweening.Core;

namespace Game
{

    class RetroactivePanelCtrl : CtrlBase<SignInModel, RetroactivePanelCtrl>, ICtrlBase
    {

        UILabel title;

        UILabel descText;

        UILabel step1FontValue;

        UIButton okBtn;

        UIButton cancelBtn;

        UISprite block;

        /// <summary>
        /// These strings are kept from UpdateData until RefreshView formats them into the labels.
        /// </summary>
        string day;

        string desc;

        string costPer;

        string cost;

        protected override void InitLinks()
        {
            title = GetChildUILabel("title");
            descText = GetChildUILabel("descText");
            step1FontValue = GetChildUILabel("step1FontValue");
            okBtn = GetChildUIButton("okBtn");
            cancelBtn = GetChildUIButton("cancelBtn");
            block = GetChildUISprite("block");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(okBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(block.gameObject).onClick += OnClick;
        }

        void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "okBtn":
                    NetWork.Post(Modules.StartRetroactive, new JArray());
                    break;
                case "cancelBtn":
                case "block":
                    Hide();
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Expected layout: [0] day, [1] cost per day, [2] total cost, [3] reward arrays.
            day = data[0].ToString();
            costPer = data[1].ToString();
            cost = data[2].ToString();
            desc = string.Format(Localization.Get("bqnr"), costPer);
            // Each reward adds a new line made of element 1, an asterisk and element 3, e.g. Gold
            // and 5 give Gold*5.
            foreach (JArray arr in (JArray)data[3])
            {
                desc += string.Format("\n{0}*{1}", arr[1].ToString(), arr[3].ToString());
            }
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            title.text = string.Format(Localization.Get("bykbq"), day);
            descText.text = desc;
            step1FontValue.text = string.Format("{0}" + Localization.Get("xuezuan"), cost);
            StartCoroutine(_rf());
        }

        /// <summary>
        /// Waits one frame so the label has its new size before the parent scroll view resets its
        /// position.
        /// </summary>
        IEnumerator _rf()
        {
            yield return null;
            descText.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Animates the child named bg; during is passed unchanged to PopAnimate.
        /// </summary>
        public void DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        {
            GetChild("bg").PopAnimate(flag, onComplete, during);
        }

        public static void Show(JArray data)
        {
            Action<GameObject> action = (window) =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.DoPopAnimate(true, null);
            };
            InstantiateView("Views/SignInView/RetroactivePanelView", action);
        }

        /// <summary>
        /// Close runs only after the pop-out animation completes.
        /// </summary>
        public void hide()
        {
            ctrl.DoPopAnimate(false, () => { Close(); });
        }

        public static void Hide()
        {
            // Does nothing when no popup is open.
            if (ctrl != null) ctrl.hide();

        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }

    }
}
