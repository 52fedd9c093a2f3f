/*
 * Drives a diamond-purchase reward panel. Show instantiates the prefab, UpdateData fills the
 * model, RefreshView sets the labels, starts the "DiamondRechargeTimer" countdown and fills the
 * list, and SlideIn animates the panel in. DiamondPrizeItem reads diamondsAmount from this
 * controller's model before posting a claim. Claim replies come back through
 * GetDiamondRechargePrizeEcho, which marks the row and model entry as claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Newtonsoft.Json.Linq;
using System.Linq;

public class DiamondRechargeCtrl : CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>, ICtrlBase {

    private UILabel diamondLabel;
    private UILabel timeLabel;
    private AdvenceListContent listView;
    private UIButton button;

    private UIButton BackButton;

    protected override void InitLinks()
    {
        button = GetChildComponent<UIButton>("BuyButton");
        diamondLabel = GetChildComponent<UILabel>("DiamondsLabel");
        BackButton = GetChildComponent<UIButton>("BackButton");
        timeLabel = GetChildComponent<UILabel>("TimeLabel");
        listView = GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");

        EventDelegate.Add(button.onClick, OnBuyClick);

        EventDelegate.Add(BackButton.onClick, OnBack);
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
    /// The layout is [startDay, endDay, remaining milliseconds, diamonds, -, rows]; index 4 is not
    /// read. Milliseconds become whole seconds by integer division, e.g. 3599999 gives 3599.
    /// </summary>
    public void UpdateData(JArray data)
    {
        model.startDay = (string)data[0];
        model.endDay = (string)data[1];
        model.remianTime = System.Convert.ToInt32((long)data[2] / 1000);
        model.diamondsAmount = (int)data[3];

        JArray listArray = (JArray)data[5];
        model.list = new List<DiamondRechargeModel.Item>();
        foreach (JArray item in listArray)
        {
            model.list.Add(new DiamondRechargeModel.Item(item));
        }
    }

    public void RefreshView()
    {
        diamondLabel.text = string.Format(Localization.Get("gmxzsum"), model.startDay, model.endDay, model.diamondsAmount);
        timeLabel.text = Statics.GetShortTime(model.remianTime);

        // TimerUpdate rewrites the time label on each tick, and TimerEnd runs when the count
        // reaches its end.
        Game.Timer.AddTimer("DiamondRechargeTimer", model.remianTime, TimerUpdate, TimerEnd);

        listView.SetData(model.list.Cast<object>().ToList());
    }

    /// <summary>
    /// Unlike the spending panel, the row id is read at position 3 of postData itself, not of its
    /// first entry. The model entry is flagged as claimed even with no rendered row, so a later
    /// SetData shows it claimed.
    /// </summary>
    public void GetDiamondRechargePrizeEcho(JObject data)
    {
        // 奖励
        SimplePrizeListCtrl.Show(Localization.Get("hdjl"), (JArray)data["data"][0]);

        JArray postData = (JArray)data["postData"];
        int index = 2;
        int id = (int)postData[index + 1];

        DiamondPrizeItem item = GetItemByMessageId(id);
        DiamondRechargeModel.Item itemModel = null;
        if (item != null)
        {
            item.GetDiamondRechargePrizeEcho();

            itemModel = item.data;
        }
        else
        {
            itemModel = model.list.FirstOrDefault(n => n.id == id);
        }

        if (itemModel != null)
        {
            itemModel.gotFlag = true;
        }
    }

    /// <summary>
    /// Returns the first rendered row with a matching id, or null. The foreach casts every list
    /// entry to DiamondPrizeItem.
    /// </summary>
    DiamondPrizeItem GetItemByMessageId(int Id)
    {
        BaseListItem[] items = listView.getItemList();

        foreach (DiamondPrizeItem item in items)
        {
            if (item.data.id == Id)
            {
                return item;
            }
        }

        return null;
    }

    void TimerUpdate(TimerArgs args)
    {
        timeLabel.text = Statics.GetShortTime(args.Second);
    }

    /// <summary>
    /// Runs once the countdown reaches its end; the panel itself is not closed here.
    /// </summary>
    void TimerEnd(TimerArgs args)
    {
        Messenger.Broadcast(NotifyTypes.OpenDiamondRechargeWindow);
    }

    /// <summary>
    /// Removes the named timer, so its callbacks stop updating this destroyed panel's labels.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Game.Timer.RemoveTimer("DiamondRechargeTimer");
    }

    private void Update()
    {

    }

    /// <summary>
    /// Restores the hidden windows first, and closes only after the slide completes.
    /// </summary>
    public void SlideOut()
    {
        ShowAllVisibleWindow();
        NGUITools.BringForward(gameObject);
        Slide(false, Vector3.down, () =>
        {
            CtrlBase<DiamondRechargeModel, DiamondRechargeCtrl>.Close();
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
        InstantiateView("Views/DiamondActivityView/DiamondRechargeView", delegate(GameObject window)
        {
            DiamondRechargeCtrl view = window.GetComponent<DiamondRechargeCtrl>();
            view.UpdateData(data);
            view.RefreshView();
            view.SlideIn();
        });
    }
}
