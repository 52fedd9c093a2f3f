/*
 * Provides a modal quantity picker: a slider and two step buttons choose a number from 0 up to a
 * maximum, and confirming passes that number to the caller's callback. Show creates the view and
 * stores the maximum and the callbacks through UpdateData. It then calls one of three RefreshView
 * variants: a title sprite, a title text, or no title. Each variant fills the labels, places the
 * slider and pops the window in. OnSliderChange is the one place that turns the slider position
 * into model.iNumberToSell, updates the label and button states and calls the optional
 * sliderAction. Cancel, the mask and confirm all close through PopOut.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    public class SellConfirmCtrl : CtrlBase<SellConfirmModel, SellConfirmCtrl>, ICtrlBase
    {

        private UISlider slider;
        private UILabel endLabel;
        private UILabel startLabel;
        private UILabel currentLabel;

        private UIButton leftButton;
        private UIButton rightButton;
        private UIButton cancelButton;
        private UIButton okButton;
        private UISprite titleSprite;
        private UISprite maskSprite;
        private GameObject container;
        private UILabel titleLabel;

        protected override void InitLinks()
        {
            slider = this.GetChildComponent<UISlider>("Slider");
            endLabel = GetChildUILabel("EndLabel");
            container =  GetChild("WindowContainer");
            startLabel = GetChildUILabel("StartLabel");
            currentLabel = GetChildUILabel("CurrentLabel");
            titleSprite = GetChildUISprite("TitleSprite");
            titleLabel = GetChildUILabel("TitleLabel");
            maskSprite = GetChildUISprite("MaskSprite");
            leftButton = GetChildUIButton("LeftButton");
            rightButton = GetChildUIButton("RightButton");
            cancelButton = GetChildUIButton("CancelButton");
            okButton = GetChildUIButton("OKButton");
        }

        protected override void InitEventListeners()
        {

            // Every change to the chosen number, from the slider or from the step buttons, flows
            // through OnSliderChange.
            EventDelegate.Add(slider.onChange, OnSliderChange);
            EventDelegate.Add(leftButton.onClick, OnLeftClick);
            EventDelegate.Add(rightButton.onClick, OnRightClick);
            EventDelegate.Add(okButton.onClick, OnConfirmButtonClick);
            EventDelegate.Add(cancelButton.onClick, OnCancelButtonClick);
            // Tapping the mask closes the window like cancel and does not call the callback.
            UIEventListener.Get(maskSprite.gameObject).onClick = (a) =>
            {
                PopOut();
            }; 
        }

        void OnLeftClick()
        {
            // Steps down one unit and moves the slider to match. With a maximum of 4 and a count
            // of 2 this gives 1 and a value of 0.25, and the label and buttons are updated through
            // the slider's onChange.
            model.iNumberToSell--;
            slider.value = (float)model.iNumberToSell / (float)model.iItemsNumber;
        }

        void CheckButton()
        {
            // At 0 or below only the right button is enabled, at the maximum or above only the
            // left one, and otherwise both. With a maximum of 0 the first branch is taken.
            if (model.iNumberToSell <= 0)
            {
                leftButton.isEnabled = false;
                rightButton.isEnabled = true;
            }
            else if (model.iNumberToSell >= model.iItemsNumber)
            {
                rightButton.isEnabled = false;
                leftButton.isEnabled = true;
            }
            else
            {
                rightButton.isEnabled = leftButton.isEnabled = true;
            }
        }

        void OnRightClick()
        {
            // Steps up one unit and moves the slider to match; see OnLeftClick.
            model.iNumberToSell++;
            slider.value = (float)model.iNumberToSell / (float)model.iItemsNumber;
        }

        void OnSliderChange()
        {
            // Turns the slider fraction back into a count, rounded and capped at the maximum; with
            // a maximum of 10 and a value of 0.3 this gives 3.
            model.iNumberToSell = Mathf.Min(Mathf.RoundToInt(slider.value * model.iItemsNumber), model.iItemsNumber);
            currentLabel.text = model.iNumberToSell.ToString();
            CheckButton();
            if (model.sliderAction != null)
            {
                // The optional sliderAction receives the new count and titleLabel, so the caller
                // can rewrite the title while the user drags.
                model.sliderAction(model.iNumberToSell, titleLabel);
            }
        }


        /// <summary>
        /// The JArray overload does nothing, since all data arrives through the overload below.
        /// </summary>
        public void UpdateData(JArray data)
        {
        }

        /// <summary>
        /// Stores the maximum and both callbacks; iNumberToSell is not changed here, so the picker
        /// starts from the model's current value.
        /// </summary>
        public void UpdateData(int max, Action<int> cal, Action<int, UILabel> sliderAction)
        {
            model.iItemsNumber = max;
            model.callback = cal;
            model.sliderAction = sliderAction;
        }



        public void RefreshView()
        {
            NGUITools.BringForward(this.gameObject);
            // The start label and the current label both show iNumberToSell, the end label shows
            // the maximum, and the slider is placed at their ratio before the window pops in.
            startLabel.text = model.iNumberToSell.ToString();
            endLabel.text = model.iItemsNumber.ToString();
            currentLabel.text = model.iNumberToSell.ToString();
            slider.value = (float)model.iNumberToSell / (float)model.iItemsNumber;
            PopIn();
        }


        public void RefreshView(string name)
        {
            // Shows the sprite title and resizes it to the sprite's own size before the common
            // refresh.
            titleSprite.gameObject.SetActive(true);
            titleSprite.spriteName = name;
            titleSprite.MakePixelPerfect();
            RefreshView();
        }

        public void RefreshView2(string name)
        {
            // Shows a text title instead of a sprite before the common refresh.
            titleLabel.gameObject.SetActive(true);
            titleLabel.text = name;
            RefreshView();
        }

        void OnCancelButtonClick()
        {
            PopOut();
        }

        void OnConfirmButtonClick()
        {
            if (model.callback != null)
            {
                // The callback receives the chosen count before the window closes; cancel skips
                // it.
                model.callback(model.iNumberToSell);
            }
            PopOut();
        }


        public void PopOut()
        {
            // The mask fades out while the container plays its closing animation, and Close runs
            // from that animation's callback.
            NGUIUtility.FadeOut(maskSprite.gameObject);
            container.gameObject.PopAnimate(false, () =>
            {
                Close();
            });
            
        }

        public void PopIn()
        {
            NGUIUtility.FadeIn(maskSprite.gameObject);
            container.gameObject.PopAnimate();
        }


        /// <summary>
        /// A non-empty titleSprite wins over titleStr, and with both empty no title is shown.
        /// ItemContainer passes "" for the text and a sprite name, which takes the sprite branch.
        /// </summary>
        public static void Show(int itemsNumber, Action<int> cal,string titleStr = "", string titleSprite = "", Action<int, UILabel> sliderAction = null)
        {
            Action<GameObject> cb = (window) =>
            {
                var c = window.GetComponent<SellConfirmCtrl>();
                c.UpdateData(itemsNumber, cal, sliderAction);
                if (!string.IsNullOrEmpty(titleSprite))
                {
                    c.RefreshView(titleSprite);
                }
                else if (!string.IsNullOrEmpty(titleStr))
                {
                    c.RefreshView2(titleStr);
                }
                else
                {
                    c.RefreshView();
                }
            };

            InstantiateView("Views/InventoryView/SellConfirmView", cb);
        }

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
