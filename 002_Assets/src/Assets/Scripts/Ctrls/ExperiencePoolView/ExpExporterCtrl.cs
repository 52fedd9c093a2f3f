/*
 * Lists heroes that can receive exported experience and lets the player tick them. Show builds
 * unselected rows from data[0], binds them to the list, updates the count and slides in. OK
 * collects the ticked ids and opens the confirm popup with the pool total read from
 * ExperiencePoolCtrl.ctrl. When the server echoes back, ExpImportEcho swaps in the new rows and
 * shows the old rows that match them. It then tweens those old rows toward the new levels, and
 * SelectHeroItem.Update draws the tween each frame. After an echo, SlideOut also asks for the
 * experience pool window to open.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class ExpExporterCtrl : CtrlBase<ExpExporterModel, ExpExporterCtrl>, ICtrlBase
    {
        private UIPanel panel;
        private UIButton backButton;
        [HideInInspector] public MemberContainer selectedHero;
        private UIButton okButton;
        private UILabel countLable;
        HeroExpAnimationHandler expHandler;
        
        public ExpExporterCtrl()
        {
        }

        void Start()
        {

        }

        void Update()
        {
        }

        protected override void InitLinks()
        {
            panel = this.GetChildComponent<UIPanel>("ScrollPanel");
            backButton = this.GetChildComponent<UIButton>("BackButton");     
            okButton = this.GetChildComponent<UIButton>("TeamStates/LearnButton");
            countLable = this.GetChildComponent<UILabel>("BG/CountLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, OnBackClick);
            EventDelegate.Add(okButton.onClick, OnOkButton);
        }

        private void OnOkButton()
        {
            // Takes the server id of every ticked row, in list order.
            List<int> heroId = model.list.Where<ExpExporterModel.HeroData>(b => b.selectState).Select<ExpExporterModel.HeroData, int>(b => b.iId).ToList();

            int count = heroId.Count();
            // With nothing ticked, only a localized tip is shown and no confirm popup opens.
            if (count == 0)
            {
                PopMessageCtrl.Show(Localization.Get("xxztip"));
            }
            else
            {
                // Depends on the pool window's static ctrl still existing to supply the amount
                // that can be exported.
                ExpExporterConfirmCtrl.Show(ExperiencePoolCtrl.ctrl.model.exp, heroId); 
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        void OnBackClick()
        {
            SlideOut();
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(JArray data)
        {
            model.list.Clear();
            // data[0] must be an array of row arrays. Any other shape makes the cast throw.
            foreach (JArray item in (JArray)data[0])
            {
                ExpExporterModel.HeroData info = new ExpExporterModel.HeroData(item);
                info.enablePopExp = false;
                info.belongWindowType = WindowType.ExpImpoter;
                info.selectState = false;
                model.list.Add(info);
            }
        }

        public void RefreshView()
        {
            // The item click action is static and shared. The import list sets it, so clearing it
            // here keeps that behaviour out of this list.
            MemberContainer.ac = null;
            var ctl = panel.GetComponentInChildren<AdvenceListContent>();
            ctl.SetData(model.list.Cast<object>().ToList());

            //重算选择数量
            CountSelectHero();

        }

        void OnChooseClick()
        {
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                var ctl = window.GetComponent<ExpExporterCtrl>();

                ctl.UpdateData(data);
                ctl.RefreshView();
                ctl.SlideIn();
            };

            InstantiateView("Views/ExperiencePoolView/ExpExporterView", onLoad);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();

            NGUITools.BringForward(this.gameObject);

            Slide(false, Vector3.down, delegate
            {
                // learned is set only by ExpImportEcho, so backing out without exporting just
                // closes.
                if (learned)
                {
                    Messenger.Broadcast(NotifyTypes.OpenExperiencePoolWindow);
                }
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);

            Slide(true, Vector3.up, delegate
            {
                HideAllVisibleWindow();
            });
        }

        /// <summary>
        /// Becomes true once a server echo has been shown. SlideOut reads it.
        /// </summary>
        bool learned;
        public void ExpImportEcho(JArray data)
        {
            List<ExpExporterModel.HeroData> list = new List<ExpExporterModel.HeroData>();
            // Snapshot of the old rows, taken before the model list is cleared, so they can still
            // be matched by id.
            List<ExpExporterModel.HeroData> datas = model.list.ToList();
            model.list.Clear();
            // The OK button is hidden after the echo, so no second export can be sent from this
            // view.
            okButton.gameObject.SetActive(false);
            foreach (JArray item in (JArray)data[0])
            {
                ExpExporterModel.HeroData info = new ExpExporterModel.HeroData(item);
                info.enablePopExp = false;
                info.belongWindowType = WindowType.ExpImpoter;
                info.selectState = false;
                // Rows are matched by iId. A returned hero with no old row is added to the model
                // but is neither shown nor animated.
                var orginalData = datas.FirstOrDefault(n => n.iId == info.iId);
                if (orginalData != null)
                {
                    list.Add(orginalData);
                    PlayExpRunAnimation(orginalData, info);
                }
                model.list.Add(info);
            }
            var ctl = panel.GetComponentInChildren<AdvenceListContent>();
            // The list now shows the old row objects that are being animated, while model.list
            // holds the fresh rows. CountSelectHero counts the fresh rows, which are all
            // unselected.
            ctl.SetData(list.Cast<object>().ToList());
            learned = true;
        }

        public void PlayExpRunAnimation(ExpExporterModel.HeroData orginalData,ExpExporterModel.HeroData nowData)
        {
            // Progress is measured in levels plus a fraction. For example, old level 5 at 30/100
            // gives 0.3, and new level 7 at 20/200 gives 0.1 + 7 - 5 = 2.1. The tween runs from
            // 0.3 to 2.1 over three seconds, so at 1.4 the row shows addedLevel 1 with the slider
            // at 0.4.
            float currentPercent = (float)orginalData.iExp / orginalData.iNeedExp;
            float endProgress = (float)nowData.iExp / nowData.iNeedExp;
            float changetoValue = endProgress + nowData.iLevel - orginalData.iLevel;
            
            orginalData.sliderAnimationFlag = true;
            orginalData.refreshAfterAnimation = false;
            DOTween.To(() => { return currentPercent; }, (float v) => 
            {
                orginalData.addedLevel = Mathf.FloorToInt(v);
                orginalData.sliderValue = v - Mathf.FloorToInt(v);
            }, changetoValue, 3f ).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                orginalData.iLevel = nowData.iLevel;
                orginalData.iExp = nowData.iExp;
                orginalData.iNeedExp = nowData.iNeedExp;
                orginalData.refreshAfterAnimation = true;
                orginalData.sliderAnimationFlag = false;
            });
        }

        public void CountSelectHero()
        {
            // Shows ticked rows over all rows, for example "2/5".
            countLable.text = model.list.Count(n=>n.selectState) + "/" + model.list.Count;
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
