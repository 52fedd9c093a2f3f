/*
 * A reward row: OnSetItemData binds a Prize and sets the labels and button from its state. A claim
 * goes through TuJianPrizeCtrl, which calls GetTuJianPrizeEcho on this row when the reply arrives.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class TuJianPrizeItem : BaseListItem
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel priceLabel;
	public UIButton button;
	public UILabel gotLabel;

    Game.TuJianPrizeModel.Prize data;
    void Start ()
    {
	}

	void Update ()
    {
	}

    void RefreshView(object obj, int index)
	{
        data = ((Game.TuJianPrizeModel.Prize)obj);
        // Shows the name and progress; 3 owned of 10 total gives name（3/10）.
        nameLabel.text = string.Format("{0}（{1}/{2}）", data.sName, data.iOwnedNumber, data.iTotalNumber);
		descLabel.text = Localization.Get("jiqi")+ data.sDesc;
		priceLabel.text = data.iPrizeNumber.ToString();
		button.gameObject.SetActive(true);
		gotLabel.gameObject.SetActive(false);
		// Rows can be bound to different prizes, so the old handler is removed here and only state
		// 1 adds it back.
		EventDelegate.Remove(button.onClick, OnGetButtonClick);
        switch (data.iState)
		{
            case 0:
                button.gameObject.SetActive(false);
                break;
            case 1:
                button.gameObject.SetActive(true);
                EventDelegate.Set(button.onClick, OnGetButtonClick);
                break;
            case -1:
                button.gameObject.SetActive(false);
                gotLabel.gameObject.SetActive(true);
                break;
		}
	}

	void OnGetButtonClick()
	{
		Game.TuJianPrizeCtrl ctrl = Game.CtrlBase<Game.TuJianPrizeModel, Game.TuJianPrizeCtrl>.ctrl;
		// Stored on the shared controller so the reply can find this row.
		ctrl.model.itemToGet = this;
		Game.NetWork.Post(Game.Modules.GetTuJianPrize, new JArray((object)data.iId));
	}
    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        RefreshView(obj, index);
    }

    internal void GetTuJianPrizeEcho()
	{
        // Changing iState on the held Prize keeps the row shown as claimed if it is bound to that
        // prize again.
        data.iState = -1;
		button.gameObject.SetActive(false);
		gotLabel.gameObject.SetActive(true);
	}
}
