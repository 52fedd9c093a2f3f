/*
 * Donation option widget in the family technology upgrade window. It shows the option's cost,
 * speed, gain and donate count, and it posts a TechnologyUp request with the option's window type
 * and type when its button is clicked.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;



namespace Game
{
    public class TechnologyUpItem : UIMerthodExtension
    {
        private UILabel costLabel;
        private UILabel sppedLabel;
        private UILabel gainLabel;
        private UIButton button;
        private FamilyTechnologyUpModel.TechnologyUpItem data;
        private UILabel DonateTimesLabel;
        private void Start()
        {
            costLabel = GetChildUILabel("CostLabel");
            DonateTimesLabel = GetChildUILabel("DonateTimesLabel");
            gainLabel = GetChildUILabel("DonateGainLabel");
            sppedLabel = GetChildUILabel("DonateSpeedLabel");
            button = GetChildUIButton("DonateButton");
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        private void OnButtonClick()
        {
            // Sends [windowType, type]. FamilyTechnologyUpCtrl builds the left option with type 3
            // and the right option with type 1.
            NetWork.Post(Modules.TechnologyUp, new JArray(data.windowType,  data.type), echo: null); 
        }

        private void Update()
        {

        }

        /// <summary>
        /// This overload also reads data for the donate count, so data must be set first, as the
        /// model overload does.
        /// </summary>
        public void RefreshView(int cost, int speed, int gain)
        {
            costLabel.text = string.Format(Localization.Get("xiaohao") + "：      {0}",cost);
            sppedLabel.text = string.Format(Localization.Get("sjjd") + "+{0}",speed);
            gainLabel.text = string.Format(Localization.Get("huode") + "：     {0}",gain);
            DonateTimesLabel.text = string.Format(Localization.Get("jrjz") + "（{0}/{1}）", data.donateTimes,data.maxDonateTimes);
        }

        /// <summary>
        /// Stores the option first, then draws through the three-value overload.
        /// </summary>
        public void RefreshView(FamilyTechnologyUpModel.TechnologyUpItem dt)
        {
            data = dt;
            RefreshView(data.cost, data.speed, data.gain);
        }

    }
}
