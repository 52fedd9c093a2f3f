/*
 * Drives the diamond recharge panel. UpdateData keeps the offer list from the first payload
 * element. RefreshView destroys the previous rows, builds one row per offer from a prefab, stacks
 * the rows downward and names each row's buy button after its offer index. OnClick serves both the
 * back button and these generated buttons, and it recovers the index from a button's name to
 * broadcast a recharge for that offer. Show and Hide also hide and restore DoubleCtrl's window
 * around this panel.
 */
using UnityEngine;
using System.Collections;
using Game;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
/// <summary>
/// 充值钻石界面
/// </summary>
internal class RechargePanelCtrl : CtrlBase<ModelBase, RechargePanelCtrl>, ICtrlBase
{
    #region PUBLIC
    string ICtrlBase.Id { get { return Id; } }
    void ICtrlBase.DestoryWindow() { DestoryWindow(); }
    #endregion

    #region PRIVATE
    private UIButton backBtn;
    private UIPanel listPanel;

    /// <summary>
    /// Each entry is a JArray: [0] is the price sent with the recharge and shown on the button, [1]
    /// the diamond amount, [2] a bonus count and [3] a double flag.
    /// </summary>
    private JArray listData;
    #endregion

    protected override void InitLinks()
    {
        backBtn = GetChildUIButton("backBtn");
        listPanel = GetChildUIPanel("listPanel");
    }

    protected override void InitEventListeners()
    {
        UIEventListener.Get(this.backBtn.gameObject).onClick += OnClick;
    }

    public void OnClick(GameObject e)
    {
        // Clicks on disabled buttons do nothing.
        if (!e.GetComponent<UIButton>().isEnabled) return;

        switch (e.name)
        {
            case "backBtn":
                Hide();
                break;
            default:
                // A generated button named rechargeBtn_2 splits into index 2. That index is
                // checked against the current list before the offer's price is broadcast with a
                // fixed second argument of 6.
                if ((e.name).IndexOf("rechargeBtn_") >= 0)
                {
                    string[] arr = e.name.Split('_');
                    int index = int.Parse(arr[1]);
                    if (listData.Count > index)
                    {
                        JArray itemData = (JArray)listData[index];
                        Messenger.Broadcast<int, int>(NotifyTypes.Recharge, (int)itemData[0], 6);
                    }
                }
                break;
        }
    }

    public void UpdateData(JArray data)
    {
        listData = (JArray)data[0];
    }

    public void RefreshView()
    {
        UIGrid grid = this.listPanel.GetComponentInChildren<UIGrid>();
        UIScrollView sv = this.listPanel.GetComponent<UIScrollView>();

        // Destroy takes effect at the end of the frame, so the old rows remain children while the
        // new ones are added.
        foreach (Transform item in this.listPanel.transform) // 清除之前的内容
        {
            Destroy(item.gameObject);
        }
        GameObject obj;
        Vector2 viewSize = this.listPanel.GetViewSize();
        // Rows start at half the view height, and each later row sits 164 units lower; in a
        // 500-unit view the rows land at y 250, 86, -78 and so on.
        float offset = viewSize.y * 0.5f;
        for (int i = 0; i < this.listData.Count; i++)
        {
            JArray itemData = (JArray)this.listData[i];
            bool _double = (bool)itemData[3];
            int freenum = (int)itemData[2];
            UIButton rechargeBtn;

            obj = Statics.GetPrefabClone("Views/RechargeView/RechargeItemView");

            obj.name = "RechargeItemView_" + i;
            obj.transform.parent = this.listPanel.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, offset, 0);

            obj.GetChildUILabel("numLabel").text = itemData[1].ToString();
            Statics.SetDiamondValueToIconSprite(obj.GetChildUISprite("icon"), (int)itemData[1]);
            string leftdesc = string.Empty;
            // The double flag takes precedence over the bonus count, and a bonus of 0 leaves the
            // description empty.
            if (_double)
            {
                leftdesc = Localization.Get("sbyc");
            }
            else if (freenum == 0)
            {
                leftdesc = string.Empty;
            }
            else
            {
                leftdesc = string.Format(Localization.Get("ewfzxz"), freenum);
            }
            obj.GetChildUILabel("descLabel").text = leftdesc;
            if (_double)
            {
                obj.GetChild("double").SetActive(true);
            }
            else
            {
                obj.GetChild("double").SetActive(false);
            }
            obj.GetChildUILabel("rechargeBtnLabel").text = string.Format("{0} " + Localization.Get("yuan"), itemData[0].ToString());
            rechargeBtn = obj.GetChildUIButton("rechargeBtn");
            // The new name carries the offer index that OnClick parses; each freshly cloned button
            // gets its own listener.
            rechargeBtn.name = "rechargeBtn_" + i;
            UIEventListener.Get(rechargeBtn.gameObject).onClick += OnClick;

            offset -= 164;
        }

        // Coroutines cannot start on an inactive object, so the scroll reset is skipped while the
        // panel is hidden.
        if (this.gameObject.activeSelf) StartCoroutine(this.RefreshLately(grid, sv));
    }

    private IEnumerator RefreshLately(UIGrid grid, UIScrollView sv)
    {
        // Waits one frame so the new rows and the deferred destroys settle before the scroll view
        // resets its position.
        yield return null;
        sv.ResetPosition();
    }

    #region 外部调用
    public static void Show(JArray data)
    {
        if (ctrl == null)
        {
            Action<GameObject> onSuccess = (window) =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                // DoubleCtrl's window stays hidden while this panel is open, and Hide shows it
                // again after the slide-out closes this panel.
                if (DoubleCtrl.ctrl != null) DoubleCtrl.ctrl.HideWindow();
                ctrl.Slide(true, Vector3.up, () =>
                {
                    ctrl.HideAllVisibleWindow();
                });
            };

            InstantiateView("Views/RechargeView/RechargePanelView", onSuccess);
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
                if (DoubleCtrl.ctrl != null) DoubleCtrl.ctrl.ShowWindow();
            });
        }
    }
    #endregion
}
}
