/*
 * Shows the ranking rules window: Show's setup callback runs UpdateData, RefreshView and SlideIn
 * in that order. UpdateData copies the server array into the model. RefreshView reads the model to
 * set the rank and rule texts and to place prize item prefabs in a three-column grid, with one
 * block per daily rank place. Once the children are added, a coroutine waits a frame and resets
 * the scroll view. The back button slides the window down and closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DG.Tweening;


namespace Game
{
    public class TianTiRuleCtrl : CtrlBase<TianTiRuleModel, TianTiRuleCtrl>, ICtrlBase
    {
        private UILabel RankLabel;
        private GameObject GetPrizeList;
        private UILabel HistoryRankLabel;
        private UILabel RuleLabel;
        private GameObject DailyContainer;

        protected override void InitLinks()
        {
            RankLabel = GetChildUILabel("RankLabel");
            HistoryRankLabel = GetChildUILabel("HistoryRankLabel");
            RuleLabel = GetChildUILabel("RuleLabel");
            GetPrizeList = GetChild("GetPrizeList");
            DailyContainer = GetChild("DailyTitleLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, SlideOut);
        }

        /// <summary>
        /// Expects 0 rank, 1 history rank, 2 and 3 the lower and upper rank, 4 an array of prize
        /// arrays, 5 the rule text, and 6 one prize array list per daily place. In every prize
        /// array, slot 0 is the icon id, 3 the count and 5 the type.
        /// </summary>
        public void UpdateData(JArray data)
        {
            model.rank = (int)data[0];
            model.historyRank = (int)data[1];
            model.minRank = (int)data[2];
            model.maxRank = (int)data[3];
            JArray getPrize = (JArray)data[4];
            model.getPrizelist = new List<TianTiRuleModel.Prize>();
            foreach (JToken token in getPrize)
            {
                model.getPrizelist.Add(new TianTiRuleModel.Prize { iconID = (string)token[0], type = (int)token[5], count = (int)token[3] });
            }
            model.ruleDesc = (string)data[5];
            JArray dailyPrizeData = (JArray)data[6];
            model.dailyPrizeList = new List<List<TianTiRuleModel.Prize>>();
            foreach (JToken parent in dailyPrizeData)
            {
                List<TianTiRuleModel.Prize> tokenList = new List<TianTiRuleModel.Prize>();
                foreach (JToken token in parent)
                {
                    tokenList.Add(new TianTiRuleModel.Prize { iconID = (string)token[0], type = (int)token[5], count = (int)token[3] });
                }
                model.dailyPrizeList.Add(tokenList);
            }
        }

        public void RefreshView()
        {
            // There are two format strings: with a range both bounds are shown, and when the
            // bounds are equal only one is.
            if (model.minRank != model.maxRank)
            {
                RankLabel.text = string.Format(Localization.Get("ttdqpm1"), model.rank, model.minRank, model.maxRank);
            }
            else
            {
                RankLabel.text = string.Format(Localization.Get("ttdqpm2"), model.rank, model.minRank);
            }

            var itemPrefab = Resources.Load("Views/TianTiView/TianTiPrizeItem") as GameObject;
            var dailReward = Resources.Load("Views/TianTiView/TianTiDialyPrize") as GameObject;
            for (int i = 0; i < model.getPrizelist.Count; ++i)
            {
                GameObject go = NGUITools.AddChild(GetPrizeList, itemPrefab);
                // Three per row, 170 apart, with rows 48 apart: prize 4 falls in column 1, row 1,
                // so x = -240 + 170 = -70 and y = -48.
                go.transform.localPosition = new Vector3(-240 + i % 3 * 170, -(i / 3) * 48, 0);
                go.gameObject.GetComponent<UISprite>().spriteName = Singleton<ItemMapping>.It.Get(model.getPrizelist[i].iconID).sprite;
                go.gameObject.GetComponentInChildren<UILabel>().text = "x" + model.getPrizelist[i].count;
            }
            // Both labels move down 48 for every Count / 3 in integer division; with 5 prizes that
            // is 1, so HistoryRankLabel sits at y 51.
            HistoryRankLabel.transform.localPosition = new Vector3(-267, 99 - (model.getPrizelist.Count / 3) * 48);
            RuleLabel.transform.localPosition = new Vector3(-267, 72 - (model.getPrizelist.Count / 3) * 48);
            HistoryRankLabel.text = Localization.Get("lishizuigao") + "：" + model.historyRank;
            RuleLabel.text = model.ruleDesc;

            int lineCount = 0;
            for (int i = 0; i < model.dailyPrizeList.Count; ++i)
            {
                GameObject dialyPart = NGUITools.AddChild(DailyContainer, dailReward);
                // lineCount sums Count / 3 over the earlier places, so each place is pushed down
                // by their extra rows. If place 1 has 4 prizes, lineCount becomes 1 and place 2
                // goes to y = -35 - (1 + 1) * 48 = -131.
                dialyPart.transform.localPosition = new Vector3(0, -35 - (i + lineCount) * 48, 0f);
                // The place number passed to the format is 1-based.
                dialyPart.GetComponent<UILabel>().text = string.Format(Localization.Get("dijiming") + "：", i + 1);
                // Updated after this block is positioned, so it affects only the places that
                // follow.
                lineCount += (model.dailyPrizeList[i].Count / 3);
                for (int j = 0; j < model.dailyPrizeList[i].Count; ++j)
                {
                    GameObject go = NGUITools.AddChild(dialyPart, itemPrefab);
                    go.transform.localPosition = new Vector3(90 + j % 3 * 160, -(j / 3) * 48, 0);
                    go.gameObject.GetComponent<UISprite>().spriteName = Singleton<ItemMapping>.It.Get(model.dailyPrizeList[i][j].iconID).sprite;
                    go.gameObject.GetComponentInChildren<UILabel>().text = "x" + model.dailyPrizeList[i][j].count.ToString();
                }

            }

            StartCoroutine(RefreshScroll());
        }

        private IEnumerator RefreshScroll()
        {
            // Waits one frame so the scroll view is reset after the children added in RefreshView
            // are in place.
            yield return null;
            GetChildComponent<UIScrollView>("Scroll View").ResetPosition();
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () => {
                HideAllVisibleWindow();
            });
        }

        public static void Show(JArray data)
        {
            Action<GameObject> initWindow = delegate (GameObject window) {
                TianTiRuleCtrl ctrl = window.GetComponent<TianTiRuleCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            InstantiateView("Views/TianTiView/TianTiRuleView", initWindow);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }

    }
}
