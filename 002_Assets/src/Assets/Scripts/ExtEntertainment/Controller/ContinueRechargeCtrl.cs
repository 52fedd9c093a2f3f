/*
 * Runs a recharge reward panel with a day count. Show instantiates the prefab, UpdateData parses
 * the server array into the model, RefreshView writes the summary label and the list, and SlideIn
 * animates the panel in. After a claim reply, the panel re-requests itself through a broadcast
 * instead of editing rows locally.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Newtonsoft.Json.Linq;
using System.Linq;

public class ContinueRechargeCtrl : CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>, ICtrlBase {

    private UILabel daysLabel;
    private AdvenceListContent listView;
    private UIButton button;

    protected override void InitLinks()
    {
        button = GetChildComponent<UIButton>("BuyButton");
        daysLabel = GetChildComponent<UILabel>("DaysLabel");
        listView = GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");

        EventDelegate.Add(button.onClick, OnBuyClick);

        EventDelegate.Add(GetChildComponent<UIButton>("BackButton").onClick, OnBack);
    }

    void OnBack()
    {
        SlideOut();
    }

    private void OnBuyClick()
    {
        Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
    }

    /// <summary>
    /// The layout is [rows, startDay, endDay, day count]. Each row's id is overwritten with its
    /// position, so row 0 gets id 0, and ContinueRechargeItem posts that position when claiming.
    /// </summary>
    public void UpdateData(JArray data)
    {
        model.startDay = (string)data[1];
        model.endDay = (string)data[2];
        model.daysAmount = (int)data[3];

        JArray listArray = (JArray)data[0];
        model.list = new List<ContinueRechargeModel.Item>();
        for (int i = 0; i < listArray.Count; i++)
        {
            JArray subData = (JArray)listArray[i];
            ContinueRechargeModel.Item item = new ContinueRechargeModel.Item(subData);
            item.id = i;
            model.list.Add(item);
        }
    }

    public void RefreshView()
    {
        daysLabel.text = string.Format(Localization.Get("lxczsum"), model.startDay, model.endDay, model.daysAmount); ;
        listView.SetData(model.list.Cast<object>().ToList());
    }

    /// <summary>
    /// Shows the first element of data as the reward list. It then broadcasts
    /// OpenContinueRechargeWindow, so the rows are rebuilt from fresh data rather than flagged
    /// here.
    /// </summary>
    public void GetContinueRechargePrizeEcho(JObject data)
    {
        // 奖励
        SimplePrizeListCtrl.Show(Localization.Get("hdjl"), (JArray)data["data"][0]);

        // 刷新
        Messenger.Broadcast(NotifyTypes.OpenContinueRechargeWindow);
    }

    /// <summary>
    /// Restores the hidden windows, then closes the controller only once the slide-out finishes.
    /// </summary>
    public void SlideOut()
    {
        ShowAllVisibleWindow();
        NGUITools.BringForward(gameObject);
        Slide(false, Vector3.down, () =>
        {
            CtrlBase<ContinueRechargeModel, ContinueRechargeCtrl>.Close();
        });
    }

    public void SlideIn()
    {
        NGUITools.BringForward(gameObject);
        Slide(true, Vector3.up, () =>
        {
            HideAllVisibleWindow();
        });
    }

    public static void Show(JArray data)
    {
        InstantiateView("Views/ContinueRechargeView/ContinueRechargeView", delegate(GameObject window)
        {
            ContinueRechargeCtrl view = window.GetComponent<ContinueRechargeCtrl>();
            view.UpdateData(data);
            view.RefreshView();
            view.SlideIn();
        });
    }
}
