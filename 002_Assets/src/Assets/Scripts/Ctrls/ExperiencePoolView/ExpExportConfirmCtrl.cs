/*
 * Confirmation popup for moving pool experience to chosen heroes. Show loads the view, and the
 * callback then runs UpdateData to seed the model with the total exp and hero ids. RefreshView
 * writes the total, sets the slider to full and pops the panel in. Moving the slider scales the
 * total into learnExp. OK posts learnExp and the comma-joined ids to the ExpExport module. Cancel
 * or a click on the mask pops the panel out and then closes it.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class ExpExporterConfirmCtrl : CtrlBase<ExpExporterConfirmModel, ExpExporterConfirmCtrl>, ICtrlBase
    {
        private UISprite maskSprite;
        private UIButton okButton;
        private UIButton cancelButton;
        private UISlider slider;
        private UILabel curentLabel;
        private UILabel learnLabel;

        public ExpExporterConfirmCtrl()
        {
        }

        protected override void InitLinks()
        {
            okButton = GetChildUIButton("OKButton");
            cancelButton = GetChildUIButton("CancelButton");
            maskSprite = this.GetChildComponent<UISprite>("MaskSprite");
            slider = this.GetChildComponent<UISlider>("Slider");
            curentLabel = this.GetChildComponent<UILabel>("CurrentItem/Value");
            learnLabel = this.GetChildComponent<UILabel>("LearnItem/Value");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(okButton.onClick, OnOkClick);

            EventDelegate.Add(cancelButton.onClick, PopDown);

            UIEventListener.Get(maskSprite.gameObject).onClick += (GameObject a) => PopDown();

            EventDelegate.Add(slider.onChange, OnSlide);
        }

        private void OnSlide()
        {
            // The amount is the total scaled by the slider and rounded to the nearest whole value,
            // then capped at the total. For example, 1000 at 0.37 gives 370.
            double a = model.currentExp * slider.value;
            long b = System.Convert.ToInt64(a);
            model.learnExp = b > model.currentExp ? model.currentExp : b;

            learnLabel.text = model.learnExp.ToString();

        }

        private void OnOkClick()
        {
            // Ids go to the server as one string, so heroes 3, 7 and 12 are sent as "3,7,12".
            List<string> list = model.heroid.Select(i => { return i.ToString(); }).ToList();
            NetWork.Post(Modules.ExpExport, new JArray
            {
                model.learnExp,
                string.Join(",", list.ToArray())
            });
        }

        public void UpdateData(JArray data)
        {

        }

        public void UpdateData(long te, List<int> hi)
        {
            // learnExp starts at the full total, which matches the slider being set to 1 in
            // RefreshView.
            model.currentExp = model.learnExp = te;
            model.heroid = hi;
        }

        public void RefreshView()
        {
            curentLabel.text = model.currentExp.ToString();
            slider.value = 1;

            PopUp();
        }

        public static void Show(long totalExp, List<int> hi)
        {
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                // The callback works on the static ctrl rather than on the loaded window, so ctrl
                // must already refer to this popup.
                ctrl.UpdateData(totalExp, hi);
                ctrl.RefreshView();
            };

            InstantiateView("Views/ExperiencePoolView/ExpExporterConfirmView", onLoad);
        }

        public void PopDown()
        {
            // Close runs only from the completion callback, after the pop-out animation has
            // finished.
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(this.gameObject, "BG"), false, () => Close(), -1f);
        }

        private void PopUp()
        {
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(this.gameObject, "BG"), true, null, -1f);
        }

        
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
