/*
 * Controls the accumulated-recharge reward window. Show instantiates the view, parses the server
 * array into the model, builds one row per prize and slides the view in. Later info replies call
 * UpdateData and then RefreshView on the same instance. Each row's button posts a claim for its
 * prize id. The claim reply shows the prizes and rebroadcasts the open message, so fresh data
 * redraws the window.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class AChargePrizeCtrl : CtrlBase<AChargePrizeModel, AChargePrizeCtrl>, ICtrlBase
    {
        private UILabel amountLabel;
        private UITable table;
        private UIScrollView scrollView;

        protected override void InitLinks()
        {
            amountLabel = GetChildComponent<UILabel>("AmountLabel");
            scrollView = GetChildComponent<UIScrollView>("Scroll View");
            table = NGUIUtility.GetChildComponent<UITable>(scrollView.gameObject, "Table");

            EventDelegate.Add(GetChildComponent<UIButton>("BuyButton").onClick, OnBuyClick);
            EventDelegate.Add(GetChildComponent<UIButton>("BackButton").onClick, SlideOut);
        }

        private void OnBuyClick()
        {
            Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
        }

        /// <summary>
        /// data is [start day, end day, recharged amount, prize arrays]. The list is rebuilt from
        /// scratch, so this must run before RefreshView.
        /// </summary>
        public void UpdateData(JArray data)
        {
            model.startDay = (string)data[0];
            model.endDay = (string)data[1];
            model.rechargeAmount = (int)data[2];
            model.list = new List<AChargePrizeModel.Prize>();
            foreach (JArray prizeArray in (JArray)data[3])
            {
                model.list.Add(new AChargePrizeModel.Prize(prizeArray));
            }
        }

        public void RefreshView()
        {
            amountLabel.text = string.Format(Localization.Get("gmxzsum"), model.startDay, model.endDay, model.rechargeAmount);

            // Old rows are destroyed first so that a repeated refresh does not stack duplicate
            // rows under the table.
            table.gameObject.DestroyChildren();
            GameObject rowPrefab = Statics.GetUIView("Views/AChargePrizeView/AChargePrizeRow") as GameObject;
            GameObject itemPrefab = Statics.GetUIView("Views/AChargePrizeView/AChargePrizeItem") as GameObject;
            foreach (AChargePrizeModel.Prize prize in model.list)
            {
                GameObject row = NGUITools.AddChild(table.gameObject, rowPrefab);
                row.GetChildUILabel("NeedLabel").text = prize.needAmount.ToString();
                GameObject items = row.GetChild("Items");
                foreach (AChargePrizeModel.Item data in prize.list)
                {
                    AChargePrizeItem item = NGUITools.AddChild(items, itemPrefab).GetComponent<AChargePrizeItem>();
                    item.UpdateData(data);
                    item.RefreshView();
                }

                UIButton button = row.GetChildUIButton("Button");
                // A claimed prize hides its button and shows the tip instead. An unclaimed prize
                // is clickable only once the recharged amount reaches its threshold: with 500
                // recharged, a 300 row is enabled but a 1000 row is not.
                button.gameObject.SetActive(!prize.gotFlag);
                button.isEnabled = model.rechargeAmount >= prize.needAmount;
                row.GetChildUILabel("TipLabel").gameObject.SetActive(prize.gotFlag);
                // The id is copied into a local, so each row's click lambda posts its own prize
                // id.
                int id = prize.id;
                EventDelegate.Set(button.onClick, () => NetWork.Post(Modules.GetAChargePrize, new JArray(id)));
            }
            StartCoroutine(RefreshLater());
        }

        /// <summary>
        /// Waits one frame before laying out the table and resetting the scroll, so the layout runs
        /// after the rows added this frame.
        /// </summary>
        IEnumerator RefreshLater()
        {
            yield return null;
            table.Reposition();
            scrollView.ResetPosition();
        }

        public void GetAChargePrizeEcho(JObject data)
        {
            SimplePrizeListCtrl.Show(Localization.Get("hdjl"), (JArray)data["data"][0]);
            // Rebroadcasting posts a new info request, and its reply redraws this window with
            // updated claimed flags.
            Messenger.Broadcast(NotifyTypes.OpenAChargePrizeWindow);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => Close());
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }

        public static void Show(JArray data)
        {
            InstantiateView("Views/AChargePrizeView/AChargePrizeView", delegate(GameObject window)
            {
                AChargePrizeCtrl view = window.GetComponent<AChargePrizeCtrl>();
                view.UpdateData(data);
                view.RefreshView();
                view.SlideIn();
            });
        }
    }
}
