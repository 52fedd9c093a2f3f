/*
 * Holds a battle report list and a progress pair, and drives the window that shows them. Show
 * loads the view, and once it exists UpdateData fills the model from the server array; SlideIn
 * then plays the entry slide, and only when it finishes does it hide other windows and call
 * RefreshView. Rows from data[0] are participants with boss, damage and kill fields. Names in
 * data[1] become rows with only a player name, and their joinFlag stays false. Progress values are
 * copied from the battle field controller's model, so that model must already hold them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game{
    public class FamilyBattleReportModel : ModelBase
    {
        public List<FamilyBattleReportItem> list;
        public int progress;
        public int maxProgress;
        public class FamilyBattleReportItem
        {
            public string bossName;
            public string playerName;
            public int hurtNumber;
            public float hurtPercent;
            public bool joinFlag;
            public bool killFlag;

            /// <summary>
            /// Expects a five-element row in the order boss name, damage, damage share, kill flag,
            /// player name. Every row built here counts as a participant, so joinFlag is set true.
            /// </summary>
            public FamilyBattleReportItem(JArray data) : this()
            {
                bossName = (string)data[0];
                hurtNumber = (int)data[1];
                hurtPercent = (float)data[2];
                killFlag = (bool)data[3];
                playerName = (string)data[4];
                joinFlag = true;
            }

            /// <summary>
            /// This form leaves joinFlag false, and the report row then draws it as someone who did
            /// not take part.
            /// </summary>
            public FamilyBattleReportItem()
            {
               
            }
        }
    }


    public class FamilyBattleReportCtrl : CtrlBase<FamilyBattleReportModel, FamilyBattleReportCtrl>, ICtrlBase
    {
        private UILabel TimeLabel;
        private UILabel ProgressLabel;
        private UIGrid grid;
        private UILabel ChallengeLabel;


        #region Unity Methods

        void Start()
        {

        }

        void Update()
        {

        }
        #endregion

        #region MyRegion

        protected override void InitLinks()
        {
            ProgressLabel = GetChildUILabel("ProgressLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
        }

        #endregion

        #region EventListeners
        private void OnBackClick()
        {
            SlideOut();
        }
        #endregion

        public void RefreshView()
        {
            // Hands the whole list to the list content as plain objects; each call replaces what
            // the list showed before.
            var items = GetComponentInChildren<AdvenceListContent>();
            items.SetData(model.list.Cast<object>().ToList()); 
            // progress is shown plus one, so a stored progress of 2 with maxProgress 10 reads
            // 3/10.
            ProgressLabel.text = string.Format(Localization.Get("jindu") + "：{0}/{1}", model.progress+1, model.maxProgress);

        }

        public void UpdateData(JArray data)
        {
            var items = (JArray)data[0];
            // A fresh list is made on each call, so repeated calls do not stack rows from earlier
            // reports.
            model.list = new List<FamilyBattleReportModel.FamilyBattleReportItem>();
            foreach(JArray t in items)
            {
                model.list.Add(new FamilyBattleReportModel.FamilyBattleReportItem(t));
            }
            items = (JArray)data[1];
            foreach (JToken t in items)
            {
                model.list.Add(new FamilyBattleReportModel.FamilyBattleReportItem()
                {
                    playerName = (string)(t),
                });
            }
            // Reads the battle field controller's static instance; its model supplies progress and
            // maxProgress.
            var model1 = FamilyBattleFieldCtrl.ctrl.model;
            model.progress = model1.progress;
            model.maxProgress = model1.maxProgress;
        }


        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            // Close runs only after the slide-out finishes.
            Slide(false, Vector3.down, () => CtrlBase<FamilyBattleReportModel, FamilyBattleReportCtrl>.Close(), 0f);
        }
        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }
        public static void Show(JArray data)
        {
            // Runs once the view object exists. Data is filled before the slide, so RefreshView in
            // the slide's completion has a model to draw.
            Action<GameObject> callback = delegate(GameObject window)
            {
                FamilyBattleReportCtrl ctrl = window.GetComponent<FamilyBattleReportCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            bool needBg = false;
            bool cached = false;
            InstantiateView("Views/FamilyView/FamilyBattleReportView", callback, null, String.Empty, needBg, cached);
        }
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
    }
}
