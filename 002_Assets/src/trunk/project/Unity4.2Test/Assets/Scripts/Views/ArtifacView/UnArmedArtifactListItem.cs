/*
 * Draws one row of the unequipped-artifact list: the four attribute bonuses, the icon, level,
 * name, power bonus and a background picked by quality. Clicking the row records it as the
 * selected row and posts an arm request that combines the window's static hero id and slot with
 * this artifact's id.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class UnArmedArtifactListItem : BaseListItem
	{

        public UILabel XGLabel;
        public UILabel SBLabel;
        public UILabel FYLabel;
        public UILabel WZLabel;

		public UIButton button;

        public UISprite IconSprite;
        public UISprite BGSprite;
        public UILabel LevelLabel;
        public UILabel NameLabel;
        public UILabel PowerRaiseLabel;


        /// <summary>
        /// Set by OnSetItemData; RefreshView and OnButtonClick both read it.
        /// </summary>
        [HideInInspector]
        public UnArmedArtifactListModel.Artifact data;

		void Start()
		{
            EventDelegate.Set(this.button.onClick, OnButtonClick);
		}

		// Update is called once per frame
		void Update()
		{
		}


        private void RefreshView()
        {
            this.XGLabel.text = "+" + data.iFirstAttack;
            this.SBLabel.text = "+" + data.iDodge;
            this.FYLabel.text = "+" + data.iDefense;
            this.WZLabel.text = "+" + data.iKing;

            Statics.SetIconIdToUISprite(this.IconSprite, this.data.sIconId, false);
            this.LevelLabel.text = "Lv" + this.data.iLevel;
            this.NameLabel.text = this.data.sName;
            // fPowerAddition is a fraction, so 0.15 is shown as 15%.
            this.PowerRaiseLabel.text = (this.data.fPowerAddition * 100f) + "%";
            // The quality number is the lookup key under bg_qualities/bg_quality, and the node's
            // inner text is used as the sprite name.
            this.BGSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality",this.data.iQuality.ToString(),true).InnerText;
        }

        public override void OnSetItemData(int index, object obj)
        {
            data = (UnArmedArtifactListModel.Artifact)obj;
            RefreshView();
        }

        public void OnButtonClick()
        {
            // The row is recorded before posting so that ArmArtifactEcho can read its data when
            // the reply comes back; the array order is hero id, artifact id, slot index.
            UnArmedArtifactListCtrl.ctrl.model.selectedItem = this;
            NetWork.Post(Modules.ArmArtifact, new JArray(UnArmedArtifactListCtrl.iHeroId, this.data.iId, UnArmedArtifactListCtrl.iIndex));
        }
	}
}
