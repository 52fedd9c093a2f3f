/*
 * Shows a technology's name and level, plus a progress bar and label with its points.
 */
using UnityEngine;

namespace Game
{
    public class TechnologyInfo : UIMerthodExtension
    {
        private UISlider slider;
        private UILabel progressLabel;
        private UILabel levelLabel;
        private void Start()
        {
            slider = this.GetChildComponent<UISlider>("Slider");
            progressLabel = GetChildUILabel("ProgressLabel");
            levelLabel = GetChildUILabel("Label");
        }

        private void Update()
        {

        }

        public void RefreshView(string name, int level, int curP, int maxP)
        {
            levelLabel.text = name + " Lv" + level;
            // Example: curP 30 and maxP 120 give a bar value of 0.25 and the text "30/120". A maxP
            // of 0 leaves the bar empty instead of dividing by zero.
            if (maxP != 0)
                slider.value = (float)curP / maxP;
            else
                slider.value = 0;
            progressLabel.text = curP + "/" + maxP;
        }
    }
}
