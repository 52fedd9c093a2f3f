/*
 * Pops up a list of players the user has invited, with each row built from two localized text
 * lines. Show passes a server JArray to UpdateData, which turns data[0] into item models for the
 * list content. RefreshView then brings the window forward, and DoPopAnimate plays the pop
 * animation on bg. Tapping the back button or the block sprite runs Hide, which plays the pop
 * animation the other way and closes the window when it finishes.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;

namespace Game
{
    class InvitedFirendPanelCtrl : CtrlBase<ModelBase, InvitedFirendPanelCtrl>, ICtrlBase
    {
        private UISprite block;

        private UISprite bg;

        private UIButton backBtn;

        private AdvenceListContent content;

        private List<InvitedFirendViewItemModel> list;

        protected override void InitLinks()
        {
            block = GetChildUISprite("block");
            bg = GetChildUISprite("bg");
            backBtn = GetChildUIButton("backBtn");
            content = NGUIUtility.GetChildComponent<AdvenceListContent>(base.gameObject, "ScrollViewContent");
            list = new List<InvitedFirendViewItemModel>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(block.gameObject).onClick += OnClick;
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            UIButton component = e.GetComponent<UIButton>();
            // The block sprite may have no UIButton, so the disabled check runs only when a
            // component is found; Unity converts a missing component to false.
            if ((bool)component && !component.isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                case "block":
                    Hide();
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            JArray jArray = (JArray)data[0];
            list.Clear();
            for (int i = 0; i < jArray.Count; i++)
            {
                JArray jArray2 = (JArray)jArray[i];
                // Each entry is read by position: element 1 goes into the nickname text and
                // element 2 into the third model argument, and the second argument is always
                // empty.
                list.Add(new InvitedFirendViewItemModel(string.Format(Localization.Get("nicheng") + ": {0}", jArray2[1].ToString()), string.Empty, string.Format(Localization.Get("gmxuezuan") + ": {0}", jArray2[2].ToString())));
            }
            content.SetData(list.Cast<object>().ToList());
        }

        public void RefreshView()
        {
            NGUITools.BringForward(base.gameObject);
        }

        public void DoPopAnimate(bool flag, DG.Tweening.Core.TweenCallback onComplete)
        {
            // A flag of true plays the pop-in and false plays the pop-out; onComplete runs when
            // the animation ends, and Hide uses it to close the window.
            NGUIUtility.PopAnimate(bg.gameObject, flag, onComplete, -1f);
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                Action<GameObject> onCreatedFunc = delegate (GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.DoPopAnimate(true, null);
                };
                InstantiateView("Views/ActivityView/InvitedFirendPanelView", onCreatedFunc);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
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

        string ICtrlBase.Id => Id;

    }
}
