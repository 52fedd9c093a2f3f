/*
 * Drives the ranked-battle registration panel. Show creates or reuses the window and then runs
 * UpdateData followed by RefreshView. UpdateData reads a total, a completed count, wins, losses,
 * remaining time and a league name from a positional JArray, and a non-empty league name puts the
 * panel into its finished state. RefreshView either shows that result with a different button
 * sprite, or starts a named countdown timer that requests the registration panel again when it
 * expires. Dispose removes that timer before each refresh and on destroy.
 */
using UnityEngine;
using Game;
using System;
using Newtonsoft.Json.Linq;

namespace Game
{
/// <summary>
/// 排位赛报名界面
/// </summary>
class RatedBattleRegisterPanelCtrl : CtrlBase<RatedBattleModel, RatedBattleRegisterPanelCtrl>, ICtrlBase
{
    #region PUBLIC
    string ICtrlBase.Id { get { return Id; } }
    void ICtrlBase.DestoryWindow() { DestoryWindow(); }
    #endregion

    #region PRIVATE

    private UIButton backBtn;
    private UIButton rewardBtn;
    private UIButton fightBtn;
    private UILabel resultLabel;
    private UILabel timeLabel;
    private UILabel topLabel;
    private UILabel descLabel;
    private UISprite btnValueSprite;
    private UILabel result1Label;
    private UILabel result2Label;

    /// <summary>
    /// Completed count, shown as the numerator in result1Label.
    /// </summary>
    private int num;

    /// <summary>
    /// Total count, shown as the denominator in result1Label and passed into descLabel's text.
    /// </summary>
    private int max;
    private int winTimes; // 胜场数
    private int failTimes; // 负场数
    /// <summary>
    /// Whole seconds left on the countdown; the timer's ticks keep it current.
    /// </summary>
    private int timeout;
    /// <summary>
    /// True once UpdateData receives a non-empty league name; it selects the finished branch in
    /// both RefreshView and the fight button.
    /// </summary>
    private bool fightFinished;
    private string leagueName;
    #endregion

    #region BASE METHODS
    protected override void InitLinks()
    {
        backBtn = GetChildUIButton("backBtn");
        rewardBtn = GetChildUIButton("rewardBtn");
        fightBtn = GetChildUIButton("fightBtn");
        resultLabel = GetChildUILabel("resultLabel");
        timeLabel = GetChildUILabel("timeLabel");
        topLabel = GetChildUILabel("topLabel");
        descLabel = GetChildUILabel("descLabel");
        btnValueSprite = GetChildUISprite("btnValueSprite");
        result1Label = GetChildUILabel("result1Label");
        result2Label = GetChildUILabel("result2Label");
    }

    protected override void InitEventListeners()
    {
        UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(rewardBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(fightBtn.gameObject).onClick += OnClick;
    }

    void OnClick(GameObject e)
    {
        switch (e.name)
        {
            case "backBtn":
                Hide();
                break;
            case "rewardBtn":
                Messenger.Broadcast(NotifyTypes.CallRatedBattleHelpPanel);
                break;
            case "fightBtn":
                // In the finished state the button requests entrance data instead of starting
                // another battle.
                if (fightFinished)
                {
                    Messenger.Broadcast(NotifyTypes.CallRatedBattleEntranceData);
                }
                else
                {
                    Messenger.Broadcast(NotifyTypes.StartRatedBattle);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 接收数据后更新界面数据
    /// </summary>
    /// <param name="data"></param>
    public void UpdateData(JArray data)
    {
        // Index 1 is the completed count and index 0 is the total.
        num = (int)data[1];
        max = (int)data[0];
        winTimes = (int)data[2];
        failTimes = (int)data[3];
        // Converts milliseconds to whole seconds with truncation, so 59999 becomes 59.
        timeout = (int)((long)data[4] / 1000);
        leagueName = data[5].ToString();
        fightFinished = leagueName != string.Empty;
    }

    public void RefreshView()
    {
        // Removes any countdown from an earlier refresh before the unfinished branch may add a new
        // one.
        Dispose();

        if (fightFinished)
        {
            topLabel.gameObject.SetActive(false);
            descLabel.text = leagueName;
            timeLabel.gameObject.SetActive(false);
            btnValueSprite.spriteName = "jinrujingjichang";
        }
        else
        {
            topLabel.gameObject.SetActive(true);
            descLabel.text = string.Format(Localization.Get("lmsj"), max);
            timeLabel.gameObject.SetActive(true);
            btnValueSprite.spriteName = "pipeizhankaishi";
            timeLabel.text = Statics.GetFullTime(timeout);
            // On each tick, the first callback copies the timer's remaining seconds into timeout
            // and the label. On expiry, the second callback zeroes timeout and broadcasts a
            // request for the registration panel.
            Timer.AddTimer("RatedBattleRegisterTimer", timeout, (timer) =>
                {
                    timeout = timer.Second;
                    timeLabel.text = Statics.GetFullTime(timeout);
                },
                (timer) =>
                {
                    timeout = 0;
                    Messenger.Broadcast(NotifyTypes.CallRatedBattleRegisterPanel);
                });
        }
        // Resizes the button sprite to whichever sprite name the branch above assigned.
        btnValueSprite.MakePixelPerfect();
        // With num 3 and max 10 this reads "3/10" followed by the localized suffix.
        result1Label.text = string.Format("{0}/{1}" + Localization.Get("ci"), num, max);
        result2Label.text = string.Format(Localization.Get("jsjf"), winTimes, failTimes);
    }

    public static void Show(JArray data)
    {
        if (ctrl == null)
        {
            Action<GameObject> onSuccess = (window) =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.Slide(true, Vector3.up, () =>
                {
                    ctrl.HideAllVisibleWindow();
                });
            };

            InstantiateView("Views/RatedBattleView/RatedBattleRegisterPanelView", onSuccess);
        }
        else
        {
            ctrl.UpdateData(data);
            ctrl.RefreshView();
        }
    }

    public static void Hide()
    {
        if (ctrl != null)
        {
            ctrl.ShowAllVisibleWindow();
            ctrl.Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
    }

    public override void HideWindow()
    {
        base.HideWindow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Dispose();
    }

    public void Dispose()
    {
        // Removes the countdown by its name.
        Timer.RemoveTimer("RatedBattleRegisterTimer");
    }

    #endregion
}
}
