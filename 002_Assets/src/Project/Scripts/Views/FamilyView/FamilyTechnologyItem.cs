/*
 * One cell in the family technology list: it shows a technology's name and level and, when its
 * label is clicked, broadcasts OpenFamilyTechnologyUp with that technology's id.
 */
using Game;
using UnityEngine;

public class FamilyTechnologyItem : BaseListItem
{
    private FamilyTechnologyModel.FamilyTechnologyItem data;
    private UILabel Label;

    private void Awake()
    {
        Label = Game.NGUIUtility.GetChildComponent<UILabel>(this.gameObject,"Label");
        // The click handler is attached to the label's object, not to the cell's own object.
        UIEventListener.Get(Label.gameObject).onClick+=OnItemClick;
    }

    private void OnItemClick(GameObject go)
    {
        Messenger.Broadcast(NotifyTypes.OpenFamilyTechnologyUp, data.id);
    }

    public void UpdateData(object item)
    {
        data = (FamilyTechnologyModel.FamilyTechnologyItem)item;
    }

    public void RefreshView()
    {
        Label.text = data.name + " Lv" + data.level;
    }

    /// <summary>
    /// The raw item is stored before drawing, because RefreshView reads the stored data.
    /// </summary>
    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }
}
