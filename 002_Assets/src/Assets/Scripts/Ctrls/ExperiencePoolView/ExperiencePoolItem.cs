/*
 * Export list item that adds a selection checkbox and draws the experience tween held in its
 * HeroData. Ticking writes selectState back to the row and refreshes the count in
 * ExpExporterCtrl.ctrl. RefreshView hides the checkbox while a row animates. Update copies the
 * tween values into the slider and level label every frame, then draws the final values once after
 * the tween ends.
 */
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class SelectHeroItem : MemberContainer
    {
        private UIToggle checkBox;
        private UILabel checkBoxLabel;
        bool flag;
        float sliderValue;
        protected override void Awake()
        {
            base.Awake();
            
            checkBox = NGUIUtility.GetChildComponent<UIToggle>(gameObject, "MemberSprite/Checkbox");
            checkBoxLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Label");

            EventDelegate.Add(checkBox.onChange, OnToggleChange);
        }

        void OnToggleChange()
        {
            // heroData must really be an ExpExporterModel.HeroData. Any other type throws on this
            // cast.
            ExpExporterModel.HeroData hd = (ExpExporterModel.HeroData)(object)heroData;              
            // The guard skips the recount when nothing changed, for example when RefreshView
            // writes back the same selectState.
            if (hd.selectState != checkBox.value)
            {
                hd.selectState = checkBox.value;
                ExpExporterCtrl.ctrl.CountSelectHero();
            }
            checkBoxLabel.text = hd.selectState?Localization.Get("yixuanze"):Localization.Get("xuanze");   
        }

        /// <summary>
        /// Stops any running exp addition and sets flag until its own three-second tween finishes,
        /// then calls ChangeProduct. The tween starts from the slider's current value. For example,
        /// a slider at 0.5 moving to 80/100 at the same level targets 0.8.
        /// </summary>
        public void PlayExpRunAnimation(int level,int exp,int maxExp)
        {
            StopAddingExp();
            flag = true;

            float currentPercent = expSlider.value;
            float endProgress = (float)exp / maxExp;
            float changetoValue = endProgress + level - heroData.iLevel;

            DOTween.To(() => { return currentPercent; }, (float v) => {sliderValue = v - Mathf.FloorToInt(v); }, changetoValue, 3f).SetEase(Ease.Linear)
                .OnComplete(delegate ()
                {
                    flag = false;
                    ChangeProduct(PlayerModel.instance.bProductFlag);
                });
            
        }

        public override void RefreshView(object data, int index)
        {
            base.RefreshView(data, index);
            ExpExporterModel.HeroData hd = (ExpExporterModel.HeroData)data;
            // The checkbox is hidden while a row is animating, so it cannot be ticked
            // mid-animation.
            if (hd.sliderAnimationFlag)
            {
                checkBox.gameObject.SetActive(false);
            }
            else
            {
                checkBox.gameObject.SetActive(true);
                checkBox.value = hd.selectState;
            };
        }

        public void RefreshSlider(float percent,int Level)
        {
            expSlider.value = percent;
            huoBanDengJiLabel.text = Level.ToString();
        }

        void Update()
        {
            if (heroData != null)
            {
                ExpExporterModel.HeroData hd = (ExpExporterModel.HeroData)(object)heroData;
                if (hd.sliderAnimationFlag)
                {
                    RefreshSlider(hd.sliderValue, hd.iLevel + hd.addedLevel);
                }
                else if (hd.refreshAfterAnimation)
                {
                    // The flag is cleared first, so the final values are drawn on a single frame
                    // only.
                    hd.refreshAfterAnimation = false;
                    RefreshSlider((float)hd.iExp / hd.iNeedExp, hd.iLevel);
                }
            }
        }

    }
}
