/*
 * Popup with a text field for editing the family message. Show fills the field from data[0]; it
 * instantiates the view with a pop-in on the first call and refills the open popup on later calls.
 * OK posts the field's text to EditFamilyMsg if it is at most 40 characters long. Otherwise it
 * shows a localized message and leaves the popup open. Cancel and the block sprite both pop the
 * panel out and then close it.
 */
using System;
using DG.Tweening.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class EditFamilyMsgPanelCtrl : CtrlBase<ModelBase, EditFamilyMsgPanelCtrl>, ICtrlBase
    {
        private UISprite bg;
        private UISprite block;

        private UIInput msgInput;
        private UIButton OKButton;
        private UIButton CancelButton;

        private string msg;

        protected override void InitLinks()
        {
            bg = GetChildUISprite("bg");
            block = GetChildUISprite("block");

            msgInput = GetChildComponent<UIInput>("msgInput");
            OKButton = GetChildUIButton("OKButton");
            CancelButton = GetChildUIButton("CancelButton");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(block.gameObject).onClick += OnClick;
            UIEventListener.Get(OKButton.gameObject).onClick += OnClick;
            UIEventListener.Get(CancelButton.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            // block has no UIButton requirement, so only components that are present and disabled
            // stop the click.
            UIButton btn = e.GetComponent<UIButton>();
            if (btn != null && !btn.isEnabled)
                return;

            switch (e.name)
            {
                case "OKButton":
                    // Counts string characters: 40 passes, 41 shows the message and returns
                    // without posting.
                    if (msgInput.value.Length > 40)
                    {
                        PopMessageCtrl.Show(Localization.Get("jzzs"));
                        return;
                    }
                    // Sends the text but does not close the popup.
                    NetWork.Post(Modules.EditFamilyMsg, new JArray(msgInput.value), 1);
                    break;
                // block and CancelButton share one path, so a click outside the dialog acts as
                // cancel.
                case "block":
                case "CancelButton":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Only the first element is used; it is stored as text until RefreshView copies it
            // into the input.
            msg = data[0].ToString();
        }

        public void RefreshView()
        {
            NGUITools.BringForward(base.gameObject);
            // Replaces anything the user has typed with the stored msg, including when Show
            // refreshes an open popup.
            msgInput.value = msg;
        }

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
                    // The pop-in plays only when the view is first created.
                    ctrl.DoPopAnimate(true, null);
                };

                InstantiateView("Views/FamilyView/EditFamilyMsgPanelView", onCreate);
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
                    // The popup closes after the pop-out animation has finished.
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
