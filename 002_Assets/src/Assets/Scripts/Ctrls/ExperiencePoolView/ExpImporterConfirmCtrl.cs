/*
 * Confirmation popup for importing experience into a hero. Show instantiates the view; once it
 * loads, the popup copies the server array into the model, fills the labels and pops the panel in.
 * OK posts ExpImport with the id from the static ExpImporterConfirmModel.heroData. The panel stays
 * open until ExpImportEcho closes it and broadcasts two notifications that reopen the pool window
 * and the import list. Cancel and a click on the mask both close the panel with the same
 * animation.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class ExpImporterConfirmCtrl : CtrlBase<ExpImporterConfirmModel, ExpImporterConfirmCtrl>, ICtrlBase
    {
        private UISprite maskSprite;
        private UIButton okButton;
        private UIButton cancelButton;
        private UILabel nameLabel;
        private UILabel expLabel;
        private UILabel goldLabel;

        protected override void InitLinks()
        {
            okButton = GetChildUIButton("OKButton");
            cancelButton = GetChildUIButton("CancelButton");
            maskSprite = this.GetChildComponent<UISprite>("MaskSprite");
            nameLabel = this.GetChildComponent<UILabel>("NameLabel");
            expLabel = this.GetChildComponent<UILabel>("ExpItem/Value");
            goldLabel = this.GetChildComponent<UILabel>("GoldItem/Value");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(okButton.onClick, OnOkClick);
            EventDelegate.Add(cancelButton.onClick, PopDown);
            UIEventListener.Get(maskSprite.gameObject).onClick += (GameObject a) => PopDown();
        }

        private void OnOkClick()
        {
            NetWork.Post(Modules.ExpImport, new JArray(ExpImporterConfirmModel.heroData.iId));
        }

        //[可灌入的经验, 消耗金币]
        public void UpdateData(JArray data)
        {
            // For example, data [1200, 350] sets exp to 1200 and costGold to 350. An array with
            // fewer than two entries throws.
            model.exp = (long)data[0];
            model.costGold = (long)data[1];
        }

        public void RefreshView()
        {
            // The name comes from the static hero data rather than the model, so heroData must be
            // set before Show.
            nameLabel.text = ExpImporterConfirmModel.heroData.sName;
            expLabel.text = model.exp.ToString();
            goldLabel.text = model.costGold.ToString();
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.PopUp();
            };
            InstantiateView("Views/ExperiencePoolView/ExpImporterConfirmView", onLoad);
        }

        public void ExpImportEcho()
        {
            PopDown();
            Messenger.Broadcast(NotifyTypes.OpenExperiencePoolWindow);
            Messenger.Broadcast(NotifyTypes.OpenImportExpList);
        }

        public void PopDown()
        {
            // BG animates out, and Close runs only when the animation finishes.
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(this.gameObject, "BG"), false, () => Close(), -1f);
        }

        private void PopUp()
        {
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(this.gameObject, "BG"), true, null, -1f);
        }

        void ICtrlBase.DestoryWindow()
        {
            // The explicit ICtrlBase members forward to the same-named members of this instance.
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
