/*
 * Donate panel inside the master technology window. It shows the cost, speed, donation count and
 * reward list of one TechnologyUpItem, and it posts a MasterTechnologyUp request when its button
 * is clicked.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;


namespace Game
{
    public class MasterTechnologyItem : UIMerthodExtension
    {
        private UILabel costLabel;
        private UILabel sppedLabel;
        private UILabel gainLabel;
        private UIButton button;
        private MasterTechnologyModel.TechnologyUpItem data;
        private UILabel DonateTimesLabel;
        private void Start()
        {
            costLabel = GetChildUILabel("CostLabel");
            gainLabel = GetChildUILabel("DonateGainLabel");
            DonateTimesLabel = GetChildUILabel("DonateTimesLabel");
            sppedLabel = GetChildUILabel("DonateSpeedLabel");
            button = GetChildUIButton("DonateButton");
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        private void OnButtonClick()
        {
            // Sends [windowType, type]; MasterTechnologyCtrl sets both to the same window type.
            NetWork.Post(Modules.MasterTechnologyUp, new JArray(data.windowType,  data.type), echo: null);
        }

        private void Update()
        {

        }

        public void RefreshView(MasterTechnologyModel.TechnologyUpItem dt)
        {
            data = dt;
            costLabel.text = string.Format(Localization.Get("xhhyd"), data.cost);
            sppedLabel.text = string.Format(Localization.Get("sjjd") + "+{0}", data.speed);

            DonateTimesLabel.text = string.Format(Localization.Get("jrjz") + "（{0}/{1}）", data.donateTimes, data.maxDonateTimes);
            string gain = string.Empty;
            // Each drop becomes one "name X count" line ending in a newline. Two drops give two
            // lines, and an empty list leaves the label empty.
            foreach (DropModel item in data.droplist)
            {
                gain += string.Format("{0} X {1}\n", item.sName, item.iCount);
            }
            gainLabel.text = gain;
        }
    }
}
