/*
 * Renders one pending join request with its player name and power. The permit and deny buttons
 * post the request id to ApprovalFamilyApply or DenyFamilyApply. OnSetItemData stores the item,
 * which both button handlers read, and refreshes the labels.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Game;

public class FamilyApplyItem:BaseListItem
{
    UILabel NameLabel;
    UILabel PowerLabel;
    /// <summary>
    /// Set by OnSetItemData; both button handlers read its id.
    /// </summary>
    Game.FamilyEventModel.FamilyApplyItem data;
    UIButton DenyButton;
    UIButton PermitButton;
    void Awake()
    {
        NameLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "Name/NameLabel");
        PowerLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "Power/PowerLabel");
        PermitButton = Game.NGUIUtility.GetChildComponent<UIButton>(gameObject, "PermitButton");
        DenyButton = Game.NGUIUtility.GetChildComponent<UIButton>(gameObject, "DenyButton");

        EventDelegate.Add(PermitButton.onClick, OnPermit);
        EventDelegate.Add(DenyButton.onClick, OnDeny);
    }

    void OnPermit()
    {
        // The row does not change locally after posting.
        Game.NetWork.Post(Game.Modules.ApprovalFamilyApply, new JArray(data.id),  1);
    }

    void OnDeny()
    {
        Game.NetWork.Post(Game.Modules.DenyFamilyApply, new JArray(data.id), 1);
    }

    public void UpdateData(object item)
    {
        data = (Game.FamilyEventModel.FamilyApplyItem)item;
    }

    public void RefreshView()
    {
        NameLabel.text = data.playerName;
        // Power is shown as its plain number text.
        PowerLabel.text = data.power.ToString();
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }
}
