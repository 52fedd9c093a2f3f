/*
 * Runs a modal confirmation for transforming one artifact. Show instantiates the view and stores
 * the artifact in the model. It then fills the name, icon, level, quality background and a message
 * with the artifact's power, and pops the container up. Clicking the mask, Cancel or OK pops the
 * dialog down and closes it; only OK also posts the transform request with the artifact id.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class ArtifactTransformConfirmCtrl : CtrlBase<ArtifactTransformConfirmModel, ArtifactTransformConfirmCtrl>, ICtrlBase
    {
        private GameObject Container;
        private UIButton CancelButton;
        private UIButton OKButton;
        private GameObject MaskSprite;

        private UILabel LevelLabel;
        private UILabel NameLabel;
        private UILabel MessageLabel;
        private UISprite IconSprite;
        private UISprite BGSprite;

        protected override void InitLinks()
        {
            // The container animated by PopUp and PopDown is the child named BGSprite, which is a
            // different object from the BGSprite field.
            Container = GetChild("BGSprite");
            MaskSprite = GetChild("MaskSprite");
            CancelButton = GetChildComponent<UIButton>("CancelButton");
            OKButton = GetChildComponent<UIButton>("OKButton");
            IconSprite = GetChildComponent<UISprite>("IconSprite");
            // The quality background is taken from the icon's parent rather than looked up by
            // name.
            BGSprite = IconSprite.transform.parent.GetComponent<UISprite>();
            LevelLabel = GetChildComponent<UILabel>("LevelLabel");
            NameLabel = GetChildComponent<UILabel>("NameLabel");
            MessageLabel = GetChildComponent<UILabel>("MessageLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(MaskSprite.gameObject).onClick = delegate (GameObject a)
            {
                PopDown();
            };
            UIEventListener.Get(CancelButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(OKButton.gameObject).onClick = OnButtonClick;
        }

        void OnButtonClick(GameObject go)
        {
            // The clicked object's name decides the action, so the buttons must keep the names
            // CancelButton and OKButton.
            var name = go.name;
            // The dialog starts closing for either button before any request is posted.
            PopDown();
            switch (name)
            {
                case "CancelButton":
                    break;
                case "OKButton":
                    NetWork.Post(Modules.TranformArtifact, new JArray(model.artifact.iId), 1f, null);
                    break;
            }
        }

        public void UpdateData(ArtifactListModel.Artifact data)
        {
            model.artifact = data;
        }

        public void UpdateData(JArray data)
        {

        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            var artifact = model.artifact;
            NameLabel.text = artifact.sName;
            // The icon sprite name comes from the spriteName attribute of the item entry keyed by
            // the artifact's icon id.
            IconSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Items, "item", (artifact.sIconId), true).Attributes["spriteName"].Value;
            LevelLabel.text = "Lv" + artifact.iLevel;
            BGSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", (artifact.iQuality.ToString())).InnerText;
            // The message is the localized template with the artifact's power filled in.
            MessageLabel.text = string.Format(Localization.Get("sqqbzh"), (model.artifact.iArtifactPower));
        }

        public static void Show(ArtifactListModel.Artifact data)
        {
            Action<GameObject> OnInstantiate = (window) =>
            {
                var ctrl = window.GetComponent<ArtifactTransformConfirmCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.PopUp();
            };
            InstantiateView(("Views/ArtifacView/ArtifactTransformConfirmView"), OnInstantiate);
        }

        public void PopDown()
        {
            // Close waits until the pop-out animation has finished.
            Container.gameObject.PopAnimate(false, delegate
            {
                Close();
            });
        }

        public void PopUp()
        {
            Container.gameObject.PopAnimate(true);
        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        void ICtrlBase.DestoryWindow()
        {
            base.DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
    }

}
