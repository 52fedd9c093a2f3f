/*
 * Draws one row of the artifact list and lets the player start transforming that artifact; the
 * scrolling list hands each row its record through OnSetItemData, which triggers the redraw.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class ArtifactListItem : BaseListItem
    {
        public UILabel XGLabel;
        public UILabel SBLabel;
        public UILabel FYLabel;
        public UILabel WZLabel;
        public UIButton button;
        public UISprite BGSprite;
        public UISprite IconSprite;
        public UILabel LevelLabel;
        public UILabel NameLabel;
        public UILabel TipLabel;
        public UILabel PowerRaiseLabel;
        public GameObject CarryGameObject;
        [HideInInspector]
        public ArtifactListModel.Artifact data;

        private void Start()
        {
            EventDelegate.Set(button.onClick, OnButtonClick);
        }

        private void Update()
        { 

        }

        private void RefreshView()
        {
            XGLabel.text = "+" + data.iFirstAttack;
            SBLabel.text = "+" + data.iDodge;
            FYLabel.text = "+" + data.iDefense;
            WZLabel.text = "+" + data.iKing;
            // Shows the addition as a percentage, so 0.5 becomes "50%".
            PowerRaiseLabel.text = data.fPowerAddition * 100 + "%";
            BGSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", (data.iQuality.ToString())).InnerText;
            Statics.SetIconIdToUISprite(IconSprite, data.sIconId);
            LevelLabel.text = "Lv" + data.iLevel;
            NameLabel.text = data.sName;
            // A worn artifact shows the carry marker and the tip and hides the button, so only
            // unworn artifacts can be sent to the transform dialog.
            CarryGameObject.SetActive(data.bCarryFlag);
            button.gameObject.SetActive(!data.bCarryFlag);
            TipLabel.gameObject.SetActive(data.bCarryFlag);
        }

        public override void OnSetItemData(int index, object obj)
        {
            data = (ArtifactListModel.Artifact)obj;
            RefreshView();
        }

        public void OnButtonClick()
        {
            // Stored so that ArtifactListCtrl.TranformArtifactEcho can tell which artifact to
            // remove.
            ArtifactListCtrl.ctrl.model.selectedItem = this;
            ArtifactTransformConfirmCtrl.Show(data);
        }
    }
}
