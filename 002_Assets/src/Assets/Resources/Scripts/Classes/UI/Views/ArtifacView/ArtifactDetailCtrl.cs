/*
 * Shows a popup card for one artifact with its name, level, four stats, quality background, icon
 * and power bonus. Show instantiates the view, and its callback passes the artifact and a change
 * callback to UpdateData, fills the card in RefreshView and plays the open animation with PopUp.
 * Clicking the mask or either button calls PopDown, which plays the close animation and then
 * closes the window. The Raise button broadcasts a request to open the upgrade window for this
 * artifact's id, and the Change button calls the action passed to Show.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the artifact shown by the card; it is set in UpdateData and read in RefreshView and by
    /// the Raise button.
    /// </summary>
    public class ArtifactDetailModel : ModelBase
    {
        public ArtifactHeroListModel.Artifact artifact;
    }

    public class ArtifactDetailCtrl : CtrlBase<ArtifactDetailModel, ArtifactDetailCtrl>, ICtrlBase
    {
        GameObject Container;
        UIButton RaiseButton;
        UIButton ChangeButton;
        GameObject MaskSprite;
        UILabel LevelLabel;
        UILabel NameLabel;
        UILabel XGLabel;
        UILabel FYLabel;
        UILabel WZLabel;
        UILabel SBLabel;
        UILabel PowerRaiseLabel;
        Action onChangeAction;
        UISprite IconSprite;
        UISprite BGSprite;

        protected override void InitLinks()
        {
            Container = GetChild("BGSprite");
            MaskSprite = GetChild("MaskSprite");
            RaiseButton = GetChildComponent<UIButton>("RaiseButton");
            ChangeButton = GetChildComponent<UIButton>("ChangeButton");
            LevelLabel = GetChildComponent<UILabel>("LevelLabel");
            NameLabel = GetChildComponent<UILabel>("NameLabel");
            XGLabel = GetChildComponent<UILabel>("XGLabel");
            FYLabel = GetChildComponent<UILabel>("FYLabel");
            WZLabel = GetChildComponent<UILabel>("WZLabel");
            SBLabel = GetChildComponent<UILabel>("SBLabel");
            IconSprite = GetChildComponent<UISprite>("IconSprite");
            BGSprite = GetChildComponent<UISprite>("ArtifactSprite");
            PowerRaiseLabel = GetChildComponent<UILabel>("PowerRaiseLabel");
        }

        protected override void InitEventListeners()
        {
            // Clicking the background mask closes the card without doing anything else.
            UIEventListener.Get(MaskSprite.gameObject).onClick = (a) =>
            {
                PopDown();
            };
            UIEventListener.Get(ChangeButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(RaiseButton.gameObject).onClick = OnButtonClick;
        }

        /// <summary>
        /// Buttons are told apart by their GameObject name, so renaming either button in the view
        /// makes its click only close the card.
        /// </summary>
        void OnButtonClick(GameObject go)
        {
            string name = go.gameObject.name;
            // The close animation starts for both buttons before their action runs.
            PopDown();
            switch (name)
            {
                case "RaiseButton":
                    Messenger.Broadcast<int>(NotifyTypes.OpenArtifactUpgradeWindow, model.artifact.iId);
                    break;
                case "ChangeButton":
                    // Show can be given a null action, in which case Change only closes the card.
                    if (onChangeAction != null) onChangeAction();
                    break;

            }
        }

        public void UpdateData(ArtifactHeroListModel.Artifact data, Action ca)
        {
            model.artifact = data;
            onChangeAction = ca;
        }

        /// <summary>
        /// Left empty; the card gets its artifact through the other overload.
        /// </summary>
        public void UpdateData(JArray data)
        {
        }

        public void RefreshView()
        {
            // Brings the card forward so it draws above the windows already open.
            NGUITools.BringForward(gameObject);
            ArtifactHeroListModel.Artifact data = model.artifact;
            NameLabel.text = data.sName;
            LevelLabel.text = "Lv" + data.iLevel.ToString();
            XGLabel.text = data.iFirstAttack.ToString();
            FYLabel.text = data.iDefense.ToString();
            WZLabel.text = data.iKing.ToString();
            SBLabel.text = data.iDodge.ToString();
            // The quality number is looked up in the mapping XML to get the name of the background
            // sprite.
            BGSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", data.iQuality.ToString(),true).InnerText;
            Statics.SetIconIdToUISprite(IconSprite, data.sIconId);
            // The bonus is a fraction shown as a percentage, so 0.5 appears as 50%.
            PowerRaiseLabel.text = Localization.Get("zljc") + "：" + data.fPowerAddition * 100 + "%";
        }

        public static void Show(ArtifactHeroListModel.Artifact data, Action onChangeAction)
        {
            var onCreateWindow = new System.Action<GameObject>((window) =>
            {
                var ctrl = window.GetComponent<ArtifactDetailCtrl>();
                ctrl.UpdateData(data, onChangeAction);
                ctrl.RefreshView();
                ctrl.PopUp();

            });
            InstantiateView(@"Views/ArtifacView/ArtifactDetailView",
                onCreateWindow, null, string.Empty, false);
        }

        public void PopDown()
        {
            NGUIUtility.PopAnimate(Container.gameObject, false, () =>
            {
                Close();
            });
        }

        public void PopUp()
        {
            NGUIUtility.PopAnimate(Container.gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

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
