/*
 * Shows one prize entry of an AChargePrizeModel list. UpdateData stores the entry, and RefreshView
 * then reads it to fill the count label and icon and to hook up the click. A click broadcasts a
 * window-open message, chosen by the entry's drop type, carrying iRelationId.
 */
using UnityEngine;
using Game;

public class AChargePrizeItem :  MonoBehaviour {

    public AChargePrizeModel.Item data;

    public void UpdateData(AChargePrizeModel.Item da)
    {
        data = da;
    }

    //刷新item的数据显示
	public void RefreshView () {

        UILabel labelObj = NGUIUtility.GetChildUILabel(gameObject, "NumberLabel");
        UISprite iconSprite = NGUIUtility.GetChildUISprite(gameObject, "IconSprite");
        UIEventListener.Get(this.gameObject).onClick += OnItemClick;

        labelObj.text = data.iCount.ToString();
        // The sprite name comes from the ItemMapping entry for sIconId. The atlas below is swapped
        // only when Statics.ItemAtlase has been set; otherwise the prefab's atlas is kept.
        iconSprite.spriteName = Singleton<ItemMapping>.It.Get(data.sIconId, true).sprite;

	    if (Statics.ItemAtlase != null)
	    {
	        iconSprite.atlas = Statics.ItemAtlase;
	    }
	}

    private void OnItemClick(GameObject go)
    {
        // Only Prop and Resource drops open a window; a click on any other drop type does nothing.
        if (data.dropType == DropType.Prop)
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, data.iRelationId);
        }
        else if (data.dropType == DropType.Resource)
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenResourceItemWindow, data.iRelationId);
        }
    }
}
