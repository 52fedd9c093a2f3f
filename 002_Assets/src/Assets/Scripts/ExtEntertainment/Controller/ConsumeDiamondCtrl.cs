/*
 * Runs a timed spending-reward panel. Show instantiates the view prefab, and UpdateData parses the
 * server array into the model. RefreshView then fills the labels, starts a named countdown and
 * hands the reward rows to the list, and SlideIn animates the panel up. Claim replies arrive
 * through GetConsumeDiamondPrizeEcho, which marks the matching row as claimed both on screen and
 * in the model. The countdown is keyed by the name "ConsumeDiamondTimer", which RefreshView and
 * OnDestroy use to remove it.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Newtonsoft.Json.Linq;
using System.Linq;

public class ConsumeDiamondCtrl : CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>, ICtrlBase {

    private UILabel diamondLabel;
    private UILabel timeLabel;
    private AdvenceListContent listView;
    private UIButton button;

    protected override void InitLinks()
    {
        button = GetChildComponent<UIButton>("BuyButton");
        diamondLabel = GetChildComponent<UILabel>("DiamondsLabel");
        timeLabel = GetChildComponent<UILabel>("TimeLabel");
        listView = GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");

        EventDelegate.Add(button.onClick, OnBuyClick);

        EventDelegate.Add(GetChildComponent<UIButton>("BackButton").onClick, OnBack);
    }

    void OnBack()
    {
        SlideOut();
    }

    /// <summary>
    /// Restores the windows hidden by SlideIn first, and closes this controller only after the
    /// downward slide finishes, so the panel stays visible during the animation.
    /// </summary>
    public void SlideOut()
    {
        ShowAllVisibleWindow();
        NGUITools.BringForward(gameObject);
        Slide(false, Vector3.down, () =>
        {
            CtrlBase<ConsumeDiamondModel, ConsumeDiamondCtrl>.Close();
        });
    }

    private void OnBuyClick()
    {
        Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
    }

    /// <summary>
    /// Expects [startDay, endDay, remaining milliseconds, -, diamonds, rows]; index 3 is not read.
    /// Milliseconds become whole seconds by integer division, e.g. 90500 becomes 90. Every entry
    /// under index 5 must itself be an array, or the foreach cast throws.
    /// </summary>
    public void UpdateData(JArray data)
    {
        model.startDay = (string)data[0];
        model.endDay = (string)data[1];
        model.remianTime = System.Convert.ToInt32((long)data[2] / 1000);
        model.diamondsAmount = (int)data[4];

        JArray listArray = (JArray)data[5];
        model.list = new List<ConsumeDiamondModel.Item>();
        foreach (JArray item in listArray)
        {
            model.list.Add(new ConsumeDiamondModel.Item(item));
        }
    }

    public void RefreshView()
    {
        diamondLabel.text = string.Format(Localization.Get("xfxzsum"), model.startDay, model.endDay, model.diamondsAmount); ;
        timeLabel.text = Statics.GetShortTime(model.remianTime);

        // Clears any timer left under this name before adding the new one.
        Game.Timer.RemoveTimer("ConsumeDiamondTimer");
        Game.Timer.AddTimer("ConsumeDiamondTimer", model.remianTime, TimerUpdate, TimerEnd);

        listView.SetData(model.list.Cast<object>().ToList());
    }

    /// <summary>
    /// The row id is read at position 3 of the first postData entry. The model entry is flagged as
    /// claimed even when no row is rendered for it, so a later SetData still shows it claimed.
    /// </summary>
    public void GetConsumeDiamondPrizeEcho(JObject data)
    {
        // 奖励
        SimplePrizeListCtrl.Show(Localization.Get("hdjl"), (JArray)data["data"][0][0]);

        JArray postData = (JArray)data["postData"][0];

        int index = 2;
        int id = (int)postData[index + 1];

        ConsumeDiamondPrizeItem item = GetItemByMessageId(id);
        ConsumeDiamondModel.Item itemModel = null;
        if (item != null)
        {
            item.GetConsumeDiamondPrizeEcho();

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
    /// Returns the first rendered row whose item id matches, or null. Every list entry must be a
    /// ConsumeDiamondPrizeItem, because the foreach casts each one.
    /// </summary>
    ConsumeDiamondPrizeItem GetItemByMessageId(int Id)
    {
        BaseListItem[] items = listView.getItemList();

        foreach (ConsumeDiamondPrizeItem item in items)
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

    void TimerEnd(TimerArgs args)
    {
        Messenger.Broadcast(NotifyTypes.OpenConsumeDiamondWindow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Game.Timer.RemoveTimer("ConsumeDiamondTimer");
    }

    public void SlideIn()
    {
        NGUITools.BringForward(gameObject);
        Slide(true, Vector3.up,()=> {
            HideAllVisibleWindow();
        });
    }

    /// <summary>
    /// UpdateData must run before RefreshView, which reads model.list and would fail while that
    /// list is still null.
    /// </summary>
    public static void Show(JArray data)
    {
        InstantiateView("Views/DiamondActivityView/ConsumeDiamondView", delegate(GameObject window)
        {
            ConsumeDiamondCtrl view = window.GetComponent<ConsumeDiamondCtrl>();
            view.UpdateData(data);
            view.RefreshView();
            view.SlideIn();
        });
    }
}
