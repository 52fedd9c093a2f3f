/*
 * Drives the recharge reward panel, which shows a grid of reward rows, the total diamonds
 * recharged and a badge progress bar. The first Show loads the view, fills the model with
 * UpdateData, builds one RechargePrizeItem per model entry in RefreshView and slides in through a
 * coroutine. A Show while the panel exists updates only the total and the badge through the
 * WhenEnabled pair and leaves the rows as they are. Every enable after the first broadcasts a
 * request to reopen the window, and the buy button requests the recharge panel's data.
 */
using UnityEngine;
using System.Collections;
using System;
using Game;
using Newtonsoft.Json.Linq;

namespace Game
{
/// <summary>
/// 充值钻石领取界面
/// </summary>
public class RechargePrizeCtrl : CtrlBase<RechargePrizeModel, RechargePrizeCtrl>, ICtrlBase
{
    #region PUBLIC
    string ICtrlBase.Id { get { return Id; } }
    void ICtrlBase.DestoryWindow() { DestoryWindow(); }
    #endregion

    #region PRIVATE
    [HideInInspector]
    public UIScrollView scrollView;
    /// <summary>
    /// 裝有所有物品的Grid对象
    /// </summary>
    [HideInInspector]
    public UIGrid grid;
    public UILabel sliderLabel { get; set; }
    [HideInInspector]
    public UILabel diamondsCountLabel;
    private UIButton buyButton;
    private UIButton backButton;
    private UISlider slider;
    private UISprite badgeIcon;
    private UILabel desc;
    /// <summary>
    /// Counts OnEnable calls so that the first enable, at creation, can be told apart from later
    /// re-enables.
    /// </summary>
    private int enableTime;
    #endregion

    #region Unity对象周期

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {
        // The first enable comes with creation, when Show fills the panel directly; the second and
        // later enables broadcast for fresh data.
        enableTime++;
        if (enableTime > 1)
        {
            Messenger.Broadcast(NotifyTypes.OpenRechargePrizeWindow);
        }
    }

    #endregion

    #region 初始化事件监听,关联组件

    protected override void InitLinks()
    {
        this.grid = this.GetChildComponent<UIGrid>("Grid");
        this.scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
        this.diamondsCountLabel = this.GetChildUILabel("DiamondsCountLabel");
        this.buyButton = this.GetChildUIButton("BuyButton");
        this.backButton = this.GetChildUIButton("BackButton");

        // The slider, badge icon and description sit under BottomContainer, and the slider label
        // sits under the slider.
        UIWidget bottomContainer = this.GetChildComponent<UIWidget>("BottomContainer");
        this.slider = bottomContainer.gameObject.GetChildComponent<UISlider>("ProcessBar");
        this.sliderLabel = this.slider.gameObject.GetChildComponent<UILabel>("SliderLabel");
        this.badgeIcon = bottomContainer.gameObject.GetChildComponent<UISprite>("BadgeIcon");
        this.desc = bottomContainer.gameObject.GetChildComponent<UILabel>("Desc");
    }

    protected override void InitEventListeners()
    {
        // Add appends OnBuy to the buy button's handlers, while Set replaces any existing
        // back-button handlers with SlideOut alone.
        EventDelegate.Add(this.buyButton.onClick, OnBuy);
        EventDelegate.Set(this.backButton.onClick, SlideOut);
    }

    void OnBuy()
    {
        Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
    }
    #endregion

    /// <summary>
    /// 从游戏数据中更新界面模型数据
    /// </summary>
    /// <param name="data"></param>
    public void UpdateData(JArray data)
    {
        // data[0] holds the diamond total at [0] and the reward rows at [1]. data[1][0] is the
        // badge, with the icon id at [2], the description at [3] and the current and maximum
        // progress at [6] and [7]. Rows are appended to model.list.
        JToken firstData = data[0];
        JArray prizeDatas = (JArray)firstData[1];
        foreach (JToken prizeData in prizeDatas)
        {
            this.model.list.Add(new RechargePrizeModel.Item((JArray)prizeData));
        }

        this.model.iTotalDiamonds = (int)firstData[0];

        JToken badgeData = data[1][0];
        // This call replaces the whole badge, whereas UpdateDataWhenEnabled overwrites the fields
        // of the existing badge.
        this.model.badge = new RechargePrizeModel.Badge
        {
            desc = (string)badgeData[3],
            sIconId = (string)badgeData[2],
            iCurrentValue = (int)badgeData[6],
            iMaxValue = (int)badgeData[7],
        };
    }

    /// <summary>
    /// 根据界面模型数据刷新界面
    /// </summary>
    public void RefreshView()
    {
        // The three prefabs are loaded once and shared by every row.
        GameObject prefab = Global.It.LoadPrefabs("Views/RechargePrizeView/RechargePrizeViewItem") as GameObject;
        GameObject ppPrefab = Global.It.LoadPrefabs("Views/RechargePrizeView/PropIcon") as GameObject;
        GameObject roleIconPrefab = Global.It.LoadPrefabs("Views/RechargePrizeView/RoleIcon") as GameObject;
        for (int i = 0; i < this.model.list.Count; i++)
        {
            RechargePrizeModel.Item item = this.model.list[i];
            // Each row goes under the grid and gets a RechargePrizeItem that fills itself from its
            // model entry, the two icon prefabs and this controller.
            GameObject itemContainer = NGUITools.AddChild(this.grid.gameObject, prefab) as GameObject;
            RechargePrizeItem itemComp = itemContainer.AddComponent<RechargePrizeItem>();
            itemComp.RefreshView(item, ppPrefab, roleIconPrefab, this);
        }

        this.desc.text = this.model.badge.desc;
        Statics.SetIconIdToUISprite(this.badgeIcon, this.model.badge.sIconId);
        this.RefreshViewWhenEnabled();

        // The grid layout and the scroll reset wait until the coroutine's next frame.
        StartCoroutine(this._refresh());
    }

    /// <summary>
    /// 增加一次充值动作后更新界面模型数据
    /// </summary>
    /// <param name="data"></param>
    private void UpdateDataWhenEnabled(JArray data)
    {
        JToken firstData = data[0];
        this.model.iTotalDiamonds = (int)firstData[0];

        JToken badgeData = data[1][0];
        this.model.badge.desc = (string)badgeData[3];
        this.model.badge.sIconId = (string)badgeData[2];
        this.model.badge.iCurrentValue = (int)badgeData[6];
        this.model.badge.iMaxValue = (int)badgeData[7];
    }

    /// <summary>
    /// 增加一次充值动作后刷新界面
    /// </summary>
    private void RefreshViewWhenEnabled()
    {
        this.diamondsCountLabel.text = this.model.iTotalDiamonds.ToString();
        // The fill is current over maximum, or 0 when the maximum is 0; 30 of 120 gives 0.25. The
        // label reads 30/120 until the current value reaches the maximum, then switches to
        // localized text.
        this.slider.value = this.model.badge.iMaxValue == 0 ? 0.0f : (float)this.model.badge.iCurrentValue / (float)this.model.badge.iMaxValue;
        this.sliderLabel.text = this.model.badge.iCurrentValue < this.model.badge.iMaxValue ? this.model.badge.iCurrentValue + "/" + this.model.badge.iMaxValue : Localization.Get("ymj");
    }

    private IEnumerator _refresh()
    {
        yield return null;
        // Asks the grid to lay out the rows added this frame, then resets the scroll view to its
        // start.
        this.grid.repositionNow = true;
        this.scrollView.ResetPosition();
    }

    #region 外部调用
    // 滑出界面
    public void SlideOut()
    {
        // Shows the windows hidden during the slide-in again, then closes this one when the
        // slide-out ends.
        this.ShowAllVisibleWindow();
        Slide(false, Vector3.down, () =>
        {
            CtrlBase<RechargePrizeModel, RechargePrizeCtrl>.Close();
        }, 0);
    }

    // 滑入界面
    private IEnumerator SlideIn()
    {
        // Brings the panel to the front and skips one frame before OnSceen and the slide-in, which
        // hides the other visible windows when it finishes.
        NGUITools.BringForward(this.gameObject);
        yield return null;
        OnSceen();
        Slide(true, Vector3.up, () =>
        {
            this.HideAllVisibleWindow();
        }, 0);
    }

    // 初始化并滑入界面 供Confirm的调用,强制刷新界面
    public static void Show(JArray data)
    {
        RechargePrizeCtrl rpc = CtrlBase<RechargePrizeModel, RechargePrizeCtrl>.ctrl;
        if (rpc == null)
        {
            Action<GameObject> onSuccess = window =>
            {
                // The controller is taken from the loaded window itself rather than from the
                // static ctrl.
                RechargePrizeCtrl newRpc = window.GetComponent<RechargePrizeCtrl>();
                newRpc.UpdateData(data);
                newRpc.RefreshView();
                newRpc.StartCoroutine(newRpc.SlideIn());
            };
            InstantiateView("Views/RechargePrizeView/RechargePrizeView", onSuccess, null, string.Empty, true);
        }
        else
        {
            // An open panel keeps its rows; only the total and the badge are refreshed.
            rpc.UpdateDataWhenEnabled(data);
            rpc.RefreshViewWhenEnabled();
        }
    }

    internal void RechargePrizeEcho()
    {
        // Forwards to the item that the model marks as selected, so selectedItem must be set
        // before this call.
        this.model.selectedItem.RechargePrizeEcho();
    }
    #endregion
}
}
