/*
 * Shows a text input dialog whose settings come in a PromptModel. Show instantiates the view,
 * UpdateData copies the given model's fields into the window's own model, and RefreshView
 * positions, labels and animates the dialog. RefreshView sets every visible part from the model,
 * so UpdateData must run first. OK passes the input text to dOkCallback, while Cancel or a click
 * on the mask runs dCancelCallback, and each path then closes the window.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Game
{
    public class PromptModel : ModelBase
    {
        public string sTitle;
        public string sMsg;
        public string sPlaceHolder;
        /// <summary>
        /// Receives the input field's text when OK is pressed.
        /// </summary>
        public Action<string> dOkCallback;
        public Action dCancelCallback;
        /// <summary>
        /// When set, the dialog background is moved onto this object's origin.
        /// </summary>
        public GameObject target;
        public string sCancelButtonSprite;
        public string sOkButtonSprite;
    }

    public class PromptCtrl : CtrlBase<PromptModel, PromptCtrl>, ICtrlBase
    {
        UILabel titleLabel;
        UILabel contentLabel;
        UIButton okButton;
        UIButton cancelButton;
        UISprite bgSprite;
        UIInput input;
        UISprite maskSprite;
        public PromptCtrl() { 
        }

        protected override void InitLinks()
        {
            bgSprite = GetChildUISprite("Sprite (bg)");
            maskSprite = GetChildUISprite("Sprite (mask)");
            titleLabel = GetChildUILabel("TitleLabel");
            contentLabel = GetChildUILabel("ContentLabel");
            okButton = GetChildUIButton("OKButton");
            cancelButton = GetChildUIButton("CancelButton");
            input = this.GetChildComponent<UIInput>("Input Field");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(okButton.onClick, OnOkClick);
            EventDelegate.Add(cancelButton.onClick, OnCancelClick);
            // The mask counts as Cancel, so dCancelCallback also runs when the mask is clicked.
            UIEventListener.Get(maskSprite.gameObject).onClick = go =>
            {
                OnCancelClick();
            };
        }

        void Start()
        {
        }

        void Update()
        {

        }
        public void OnOkClick()
        {
            if (model.dOkCallback != null)
            {
                // input.value is read at click time, so the callback gets what the user typed.
                model.dOkCallback(input.value);
            }
            PopHide();
        }

        public void OnCancelClick()
        {
            if (model.dCancelCallback != null)
            {
                model.dCancelCallback();
            }

            PopHide();
        }

        private void PopHide()
        {
            Close();
        }

        public void UpdateData(JArray data)
        {
        }

        public void UpdateData(PromptModel pm)
        {
            // Copies field by field into the existing model instead of keeping pm itself.
            model.sTitle = pm.sTitle;
            model.sMsg = pm.sMsg;
            model.dOkCallback = pm.dOkCallback;
            model.dCancelCallback = pm.dCancelCallback;
            model.sPlaceHolder = pm.sPlaceHolder;
            model.target = pm.target;
            model.sCancelButtonSprite = pm.sCancelButtonSprite;
            model.sOkButtonSprite = pm.sOkButtonSprite;
        }

        public void RefreshView()
        {

            gameObject.BringForward();
            if (model.target != null)
            {
                // Takes the target's local origin into world space, then into this window's local
                // space, and places the background there.
                var pos = model.target.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(0, 0, 0));
                bgSprite.transform.localPosition = transform.worldToLocalMatrix.MultiplyPoint(pos);
            }
            GetComponent<UIPanel>().depth = 100;
            // An empty sprite name keeps the prefab's button image; MakePixelPerfect resizes each
            // sprite to fit its new image.
            if (!String.IsNullOrEmpty(model.sCancelButtonSprite))
            {
                var buttonSprite = NGUIUtility.GetChildComponent<UISprite>(cancelButton.gameObject, "Sprite");
                buttonSprite.spriteName = model.sCancelButtonSprite;
                buttonSprite.MakePixelPerfect();
            }
            if (!String.IsNullOrEmpty(model.sOkButtonSprite))
            {
                var buttonSprite = NGUIUtility.GetChildComponent<UISprite>(okButton.gameObject, "Sprite");
                buttonSprite.spriteName = model.sOkButtonSprite;
                buttonSprite.MakePixelPerfect();
            }
            // An empty or null title hides the label with alpha 0.
            if (!String.IsNullOrEmpty(model.sTitle))
            {
                titleLabel.alpha = 1;
                titleLabel.text = model.sTitle;
            }
            else
            {
                titleLabel.alpha = 0;
            }
            contentLabel.text = model.sMsg;
            // defaultText is the hint shown while the input is empty.
            input.defaultText = model.sPlaceHolder;
            // Starts at 0.6 scale and grows to 1 in 0.25 s with an OutBack overshoot, as the
            // confirm dialog does.
            bgSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            DOTween.To(() => bgSprite.transform.localScale, ver => { bgSprite.transform.localScale = ver; }, new Vector3(1.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.OutBack);
        }



        public static void Show(PromptModel pm)
        {
            Action<GameObject> afterInstantiate = window =>
            {
                var ctrl = window.GetComponent<PromptCtrl>();
                ctrl.UpdateData(pm);
                ctrl.RefreshView();
            };
            InstantiateView("Views/Common/PromptView", afterInstantiate);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        string ICtrlBase.Id { get { return Id; } }
    }
}
