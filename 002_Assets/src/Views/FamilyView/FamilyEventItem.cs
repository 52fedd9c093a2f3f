/*
 * List row for one family event: OnSetItemData stores the row object, then copies its message and
 * date into the two labels found in Awake.
 */
using Game;
using UnityEngine;

public class FamilyEventItem : BaseListItem
{
    private UILabel MsgLabel;
    private UILabel DateLabel;

    private FamilyEventModel.FamilyEventItem data;

    void Awake()
    {
        MsgLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Msg");
        DateLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Date");
    }

    public void UpdateData(object item)
    {
        // Any object other than a FamilyEventModel.FamilyEventItem throws here.
        data = (FamilyEventModel.FamilyEventItem)item;
    }

    public void RefreshView()
    {
        MsgLabel.text = data.msg;
        DateLabel.text = data.date;
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }
}
