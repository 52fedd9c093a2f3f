/*
 * Renders one row of the scrolling list. The list calls OnSetItemData with each object. That call
 * casts the object, fills in the name, identity and power labels, and shows the button only when
 * canWorship is true. Clicking the button broadcasts the entry's id to open the option window.
 */
using UnityEngine;
using Game;
public class WorshipItem:BaseListItem{

	[HideInInspector]
	public WorshipModel.WorshipItem data;
	UILabel NameLabel;
	UILabel PowerLabel;
	UIButton button;
	void Awake()
	{
		PowerLabel =NGUIUtility.GetChildComponent<UILabel>(gameObject,"PowerLabel");
		NameLabel =NGUIUtility.GetChildComponent<UILabel> (gameObject, "NameLabel");
		button = NGUIUtility.GetChildComponent<UIButton> (gameObject, "Button");
		EventDelegate.Add (button.onClick, OnButtonClick);
	}
	void OnButtonClick()
	{
		Messenger.Broadcast<string>(NotifyTypes.OpenWorshipTypeWindow,data.id);
	}
	
	public void UpdateData(object da)
	{
		// Throws InvalidCastException if the list passes anything other than a
		// WorshipModel.WorshipItem.
		data = (WorshipModel.WorshipItem)da;
	}
	
	public void  RefreshView()
	{
		NameLabel.text = string.Format("{0}({1})",data.name,data.identity);
		PowerLabel.text = string.Format(Localization.Get("zhanli")+"：{0}",data.power);
		button.gameObject.SetActive (data.canWorship);
	}

	public override void OnSetItemData (int index, object obj)
	{
		base.OnSetItemData (index, obj);
		UpdateData(obj);
		RefreshView();
	}
}
