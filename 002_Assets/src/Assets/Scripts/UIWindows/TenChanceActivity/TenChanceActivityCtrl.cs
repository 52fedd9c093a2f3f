/*
 * Shows a timed activity in which reaching count thresholds unlocks prizes. Show builds the view,
 * parses the server array into the model, then fills the header, the prize list and a named
 * countdown timer before sliding in. The timer updates its label on each tick and requests the
 * activity window again when it ends. The same request follows a claimed prize, after the prize
 * popup is shown. OnDestroy removes the timer by name.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TenChanceActivityCtrl : CtrlBase<TenChanceActivityModel, TenChanceActivityCtrl>, ICtrlBase
{
    private UILabel diamondLabel;
    private UILabel timeLabel;
    private AdvenceListContent listView;
    private UIButton button;
    private UIButton BackButton;

    protected override void InitLinks()
    {
        button = this.GetChildComponent<UIButton>("Button");
        diamondLabel = this.GetChildComponent<UILabel>("DiamondsLabel");
        BackButton = this.GetChildComponent<UIButton>("BackButton");
        timeLabel = this.GetChildComponent<UILabel>("TimeLabel");
        listView = this.GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");
        EventDelegate.Add(button.onClick, OnButtonClick);
        EventDelegate.Add(BackButton.onClick, OnBack);
    }

    private void OnBack()
    {
        SlideOut();
    }

    private void OnButtonClick()
    {
        Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
    }

    public void UpdateData(JArray data)
    {
        // Layout: [0] start day, [1] end day, [2] remaining milliseconds, [3] current times
        // amount, [4] prize item arrays.
        model.startDay = (string)data[0];
        model.endDay = (string)data[1]; 
        // Integer division truncates milliseconds to whole seconds, e.g. 90500 becomes 90.
        model.remianTime = Convert.ToInt32((long)data[2]/1000);
        model.timesAmount = (int)data[3];
        JArray getListJArray = (JArray)data[4];
        model.list = new List<TenChanceActivityModel.Item>();
        foreach (JArray raw in getListJArray)
        {
            model.list.Add(new TenChanceActivityModel.Item(raw));
        }
    }

    public void RefreshView()
    {
        // The localized format takes the start day, end day and current times amount as its three
        // arguments.
        diamondLabel.text = string.Format(Localization.Get("sllj"), model.startDay, model.endDay, model.timesAmount);
        timeLabel.text = Statics.GetShortTime(model.remianTime);
        // OnDestroy uses this timer name as the key to remove it.
        Timer.AddTimer("TenChanceActivityTimer", model.remianTime, TimerUpdate, TimerEnd);
        listView.SetData(model.list.Cast<object>().ToList());
    }

    public void GetTenChanceActivityPrizeEcho(JObject data)
    {
        // Prize drops are read from the first element of the response's data array.
        SimplePrizeListCtrl.Show(Localization.Get("hdjl"), (JArray)data["data"][0]);
        Messenger.Broadcast(NotifyTypes.OpenTenChanceActivityWindow);
    }

    private void TimerUpdate(TimerArgs args)
    {
        timeLabel.text = Statics.GetShortTime(args.Second);
    }

    private void TimerEnd(TimerArgs args)
    {
        Messenger.Broadcast(NotifyTypes.OpenTenChanceActivityWindow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timer.RemoveTimer("TenChanceActivityTimer");
    }

    public void SlideOut()
    {
        ShowAllVisibleWindow();
        NGUITools.BringForward(gameObject);
        Slide(false, Vector3.down, delegate
        {
            Close();
        });
    }

    public void SlideIn()
    {
        NGUITools.BringForward(gameObject);
        Slide(true, Vector3.up, delegate { HideAllVisibleWindow(); });
    }

    public static void Show(JArray data)
    {
        System.Action<GameObject> loaded = delegate (GameObject window)
        {
            var view = window.GetComponent<TenChanceActivityCtrl>();
            view.UpdateData(data);
            view.RefreshView();
            view.SlideIn();
        };

        InstantiateView("Views/TenChanceActivity/TenChanceActivityView", loaded);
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
