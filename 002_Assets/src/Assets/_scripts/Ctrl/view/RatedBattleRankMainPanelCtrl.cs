/*
 * Drives the ranked-battle main panel. Show either loads the view and fills it in the load
 * callback, or refills the open instance; both paths call UpdateData before RefreshView.
 * UpdateData unpacks a positional JArray into the opponent list, which it hands to the scroll
 * content, and into fields for keys, price and cost. RefreshView writes those fields to the
 * widgets and starts a once-per-second timer that counts key regeneration down locally. Button
 * clicks become Messenger broadcasts, and Hide shows the windows that the slide-in hid before it
 * closes the panel.
 */
using UnityEngine;
using Game;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Game
{
/// <summary>
/// 排位赛主界面
/// </summary>
class RatedBattleRankMainPanelCtrl : CtrlBase<ModelBase, RatedBattleRankMainPanelCtrl>, ICtrlBase
{
    #region PUBLIC
    string ICtrlBase.Id { get { return Id; } }
    void ICtrlBase.DestoryWindow() { DestoryWindow(); }
    #endregion

    #region PRIVATE

    private UIButton backBtn;
    private UISprite iconSprite;
    private UILabel leagueNameLabel;
    private UILabel leagueRankLabel;
    private UILabel keyNumLabel;
    private UISlider keyProBar;
    private UILabel keyProBarValue;
    private UIButton fightBtn;
    private UIButton rewardBtn;
    private UIButton masterLeagueBtn;
    private UIButton badgeBtn;
    private UILabel needHungryLabel;
    private UIButton buyBtn;
    private UILabel needKeyNumLabel;
    private UIPanel listPanel;
    /// <summary>
    /// Cleared at the start of every UpdateData, so each payload replaces the previous opponent
    /// rows instead of adding to them.
    /// </summary>
    private List<RatedBattleRankItemModel> list; // 数据列表
    private AdvenceListContent content;

    private string iconId;
    private string leagueName;
    private int rank;
    private int keyNum; // 当前钥匙数
    private int keyMax; // 最大钥匙数
    /// <summary>
    /// Whole seconds until the next key regenerates; the payload sends milliseconds, so 90500
    /// becomes 90 after truncation.
    /// </summary>
    private int keyTimeout; // 钥匙计时
    private int keyTimeoutMax; // 钥匙计时每次最大值
    private int keyPrice; // 每个的价格
    private int costKey; // 进行一次战斗所需钥匙
    private int costHungry; // 进行一次战斗所需饥饿度
    /// <summary>
    /// Index of the last opponent row whose fifth field is true, or 0 when no row has it.
    /// </summary>
    private int focusIndex; // 当前聚焦的索引
    /// <summary>
    /// Time.fixedTime of the last accepted fight click; because it starts at 0, a click within the
    /// first three seconds of fixed time is also dropped.
    /// </summary>
    private float date;
    #endregion

    #region BASE METHODS
    protected override void InitLinks()
    {
        backBtn = GetChildUIButton("backBtn");
        iconSprite = GetChildUISprite("iconSprite");
        leagueNameLabel = GetChildUILabel("leagueNameLabel");
        leagueRankLabel = GetChildUILabel("leagueRankLabel");
        keyNumLabel = GetChildUILabel("keyNumLabel");
        keyProBar = GetChildUISlider("keyProBar");
        keyProBarValue = GetChildUILabel("keyProBarValue");
        fightBtn = GetChildUIButton("fightBtn");
        rewardBtn = GetChildUIButton("rewardBtn");
        masterLeagueBtn = GetChildUIButton("masterLeagueBtn");
        badgeBtn = GetChildUIButton("badgeBtn");
        needHungryLabel = GetChildUILabel("needHungryLabel");
        buyBtn = GetChildUIButton("buyBtn");
        needKeyNumLabel = GetChildUILabel("needKeyNumLabel");
        listPanel = GetChildUIPanel("listPanel");
        // Found by a scene-wide name lookup rather than under this window, so it binds to
        // whichever active object is named ScrollViewContent.
        content = GameObject.Find("ScrollViewContent").GetComponent<AdvenceListContent>();
        list = new List<RatedBattleRankItemModel>();
        date = 0;
    }

    protected override void InitEventListeners()
    {
        UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(fightBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(rewardBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(masterLeagueBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(badgeBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(buyBtn.gameObject).onClick += OnClick;
    }

    void OnClick(GameObject e)
    {
        switch (e.name)
        {
            case "backBtn":
                Hide();
                break;
            case "fightBtn":
                // Repeat clicks are throttled: if the last accepted click was at 10.0, a click at
                // 12.5 is ignored and one at 13.0 is accepted and becomes the new mark.
                if (Time.fixedTime - date < 3f) return;
                date = Time.fixedTime;

                // keyNum includes keys that timerHandler added since the last payload. When there
                // are too few keys, the confirm dialog offers to buy exactly one key at keyPrice.
                if (keyNum >= costKey)
                {
                    Messenger.Broadcast(NotifyTypes.StartRatedBattle);
                }
                else
                {
                    ConfirmCtrl.Show(
                        string.Format(Localization.Get("zfzybz"), keyPrice),
                        () =>
                        {
                            Messenger.Broadcast<int>(NotifyTypes.BuyRateBattleKey, 1);
                        });
                }
                break;
            case "rewardBtn":
                Messenger.Broadcast(NotifyTypes.CallRatedBattleHelpPanel);
                break;
            case "masterLeagueBtn":
                Messenger.Broadcast(NotifyTypes.CallRatedBattleMasterRankPanel);
                break;
            case "badgeBtn":
                Messenger.Broadcast(NotifyTypes.CallBadgePanelData);
                break;
            case "buyBtn":
                // Lets the quantity dialog relabel its price for the chosen count; with keyPrice
                // 20 and num 3, the format receives 60 and 3.
                Action<int, UILabel> getPrice = (num, label) =>
                {
                    label.text = string.Format(Localization.Get("gmzfzy"), keyPrice * num, num);
                };

                // keyMax is the quantity cap. The chosen count is broadcast as the purchase
                // amount, and the first label uses the price of a single key.
                SellConfirmCtrl.Show(keyMax, (num) => Messenger.Broadcast<int>(NotifyTypes.BuyRateBattleKey, num), string.Format(Localization.Get("gmzfzy"), keyPrice), string.Empty, getPrice);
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
        list.Clear();

        // The payload is positional: index 11 holds the opponent rows, 0 to 6 hold key and cost
        // values, and 8 to 10 hold the league name, icon key and rank. Each row needs at least
        // seven elements, or the casts throw.
        JArray leagues = (JArray)data[11];
        int length = leagues.Count;
        focusIndex = 0;
        for (int i = 0; i < length; i++)
        {
            JArray leaguesData = (JArray)leagues[i];
            list.Add(new RatedBattleRankItemModel(leaguesData[0].ToString(), (int)leaguesData[1], leaguesData[2].ToString(), (int)leaguesData[3], (bool)leaguesData[4], (bool)leaguesData[5], (int)leaguesData[6])); // 对方id，段位id，角色头像，角色icon色阶，是否前三名，是否可挑战，荣誉排名
            if ((bool)leaguesData[4])
            {
                focusIndex = i;
            }
        }

        // SetData takes a List<object>, so the typed models are cast into a new list.
        content.SetData(list.Cast<object>().ToList());

        // The icon key is resolved to a sprite name through the mapping XML; the node must exist
        // and carry a spriteName attribute.
        iconId = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", data[9].ToString()).Attributes["spriteName"].Value; // 段位icon
        leagueName = data[8].ToString(); // 段位名
        rank = (int)data[10];
        keyNum = (int)data[0]; // 当前钥匙数
        keyMax = (int)data[1]; // 最大钥匙数
        keyTimeout = (int)((long)data[2] / 1000); // 恢复倒计时时间
        keyTimeoutMax = (int)((long)data[3] / 1000); // 恢复倒计时时间总时间
        keyPrice = (int)data[4]; // 购买每个钥匙价格数
        costKey = (int)data[5]; // 开启一次所需钥匙数
        costHungry = (int)data[6]; // 进行一次战斗所需饥饿度
    }

    public void RefreshView()
    {
        NGUITools.BringForward(this.gameObject);
        // Cancels the InvokeRepeating from an earlier refresh, so refreshing twice does not run
        // two timers and count down at double speed.
        Dispose();

        iconSprite.spriteName = iconId;
        iconSprite.MakePixelPerfect();
        iconSprite.gameObject.transform.localScale = new Vector3(2, 2, 1);
        leagueNameLabel.text = leagueName;
        leagueRankLabel.text = rank.ToString();
        refreshProBar();
        // Green when the local key count covers the cost, red otherwise. The colour is set only
        // here, so timerHandler's added keys do not change it until the next refresh.
        needKeyNumLabel.text = (keyNum >= costKey ? "[00FF00]" : "[FF0000]") + costKey.ToString() + "[-]";
        needHungryLabel.text = string.Format(Localization.Get("hungry") + "×{0}", costHungry);

        // timerHandler runs by name after one second and then every second until Dispose cancels
        // it.
        InvokeRepeating("timerHandler", 1f, 1f);
    }

    private void timerHandler()
    {
        // At the key cap nothing changes and the bar stays frozen. Below the cap each tick lowers
        // keyTimeout by one; the tick after it reaches 0 resets it to keyTimeoutMax and adds one
        // key.
        if (keyNum < keyMax)
        {
            if (keyTimeout > 0)
            {
                keyTimeout--;
            }
            else
            {
                keyTimeout = keyTimeoutMax;
                keyNum++;
            }
            refreshProBar();
        }
    }

    void refreshProBar()
    {
        keyProBarValue.text = Statics.GetTime(keyTimeout);
        // The fill is elapsed time over the total; the tiny addend keeps the division defined when
        // keyTimeoutMax is 0. With a maximum of 600 and 150 left, the fill is 450/600, which is
        // 0.75.
        keyProBar.value = (keyTimeoutMax - keyTimeout) / (keyTimeoutMax + 0.00001f);
        keyNumLabel.text = string.Format("{0}/{1}", keyNum, keyMax);
    }

    public static void Show(JArray data)
    {
        // ctrl is null until a view exists. Data is applied only after the view loads, and the
        // slide-in then hides the other visible windows.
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

            InstantiateView("Views/RatedBattleView/RatedBattleRankMainPanelView", onSuccess);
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
            // Windows hidden during the slide-in are shown again before the slide-out; Close runs
            // when the slide ends.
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

        // Stops the repeating key timer along with the window.
        Dispose();
    }

    public void Dispose()
    {
        CancelInvoke();
    }

    #endregion
}
}
