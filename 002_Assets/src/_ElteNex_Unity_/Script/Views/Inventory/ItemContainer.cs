/*
 * Draws one row of the inventory's infinite list and handles its button. OnSetItemData receives a
 * PropModel, stores it and redraws the name, a shortened description, the count, the price, the
 * action button and the icon. A button click marks this row as InventoryCtrl's selected container,
 * then uses the prop (optionally in bulk through SellConfirmCtrl) or sells it. Tapping a long
 * description opens InventoryCtrl's PackDesc tooltip. InventoryCtrl is reached through the static
 * CtrlBase ctrl.
 */
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ItemContainer : BaseListItem
{
    private UILabel numberLabel;
    private UILabel descLabel;
    private UILabel priceLabel;
    private UILabel nameLabel;
    private UISprite iconSprite;
    private UIButton button;
    /// <summary>
    /// The same object held in InventoryCtrl's model.list, so InventoryCtrl changes its iCount
    /// through selectedItemContainer.
    /// </summary>
    public InventoryModel.PropModel propData;

    void Awake()
    {
        numberLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "NumberLabel");
        descLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "DescLabel");
        priceLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "PriceLabel");
        nameLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
        iconSprite = Game.NGUIUtility.GetChildComponent<UISprite>(gameObject, "IconSprite");
        button = Game.NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
        EventDelegate.Add(button.onClick, OnButtonClick);
        // Uses += so the handler is added next to any others already on the label.
        UIEventListener.Get(descLabel.gameObject).onClick += OnDescLabelClick;
    }

    void OnDescLabelClick(GameObject go)
    {
        // Only long descriptions open the tooltip; RefreshView also turns off the collider for
        // short ones.
        if (propData.isTooLong)
        {
            CtrlBase<InventoryModel, InventoryCtrl>.ctrl.packDesc.Show(gameObject, propData.sDesc);
        }
        
    }


    void OnButtonClick()
    {
        // Set before any request is posted, so the response handlers in InventoryCtrl act on this
        // row.
        CtrlBase<InventoryModel, InventoryCtrl>.ctrl.selectedItemContainer = this;

        InventoryModel.PropModel item = propData;
        // Use is checked before sell, so a prop with both flags is always used.
        if (item.bUseFlag)
        {
            if (item.BatchUse && item.iCount > 1)
            {
                // The picker's maximum is the stack size, and the chosen amount is posted with the
                // prop id.
                Game.SellConfirmCtrl.Show(item.iCount, num =>
                {
                    NetWork.Post(Modules.UseProp, new JArray(item.iId, num));
                }, "", "piliangshiyong");
            }
            else
            {
                NetWork.Post(Modules.UseProp, new JArray(item.iId, 1));
            }

        }
        else if (item.bSellFlag)
        {
            if (item.iCount > 1)
            {
                // Selling more than one unit goes through the OpenSellConfirmWindow notification
                // with the id and count.
                Messenger.Broadcast(NotifyTypes.OpenSellConfirmWindow, item.iId, item.iCount);
            }
            else
            {
                // The batch amount is set to 0 before a single-unit sell request is posted.
                CtrlBase<InventoryModel, InventoryCtrl>.ctrl.model.iBatchNumberToSell = 0;
                NetWork.Post(Modules.SellProp, new JArray(item.iId, 1));
            }
        }
    }



    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData((InventoryModel.PropModel)obj);
        RefreshView();
    }

    public void UpdateData(InventoryModel.PropModel pd)
    {
        propData = pd;
    }

    public void RefreshView()
    {
        nameLabel.text = propData.sName;
        // A long description is cut to its first 25 characters and followed by an ellipsis and an
        // underlined localized link text. A 40-character description shows 25 of them.
        descLabel.text = propData.isTooLong ?  propData.sDesc.Substring(0,25) + "...[u]" + Localization.Get("gd") + "[/u]" : propData.sDesc;
        // The collider and drag script are enabled only for long text, so a short description does
        // not react to taps.
        if (!propData.isTooLong)
        {
            descLabel.GetComponent<BoxCollider>().enabled = false;
            descLabel.GetComponent<UIDragScrollView>().enabled = false;
        }
        else
        {
            descLabel.GetComponent<BoxCollider>().enabled = true;
            descLabel.GetComponent<UIDragScrollView>().enabled = true;
        }

        numberLabel.text = propData.iCount.ToString();
        // A non-sellable prop shows a localized text in place of a price.
        priceLabel.text = Localization.Get("csdj") + "：" + (propData.bSellFlag ? propData.iSellPrice.ToString() : Localization.Get("bkcs"));
        // The button sprite follows the same order as the click handler: use, then sell, otherwise
        // the button is hidden. MakePixelPerfect resizes it to the new sprite.
        UISprite btnSprite = Game.NGUIUtility.GetChildComponent<UISprite>(button.gameObject, "Sprite");
        button.gameObject.SetActive(true);
        if (propData.bUseFlag)
        {
            btnSprite.spriteName = "shiyong";
            btnSprite.MakePixelPerfect();
        }
        else if (propData.bSellFlag)
        {
            btnSprite.spriteName = "chushou";
            btnSprite.MakePixelPerfect();
        }
        else
        {
            button.gameObject.SetActive(false);
        }

        // The icon sprite name comes from ItemMapping by sIconId; the atlas is replaced only when
        // Statics.ItemAtlase is set.
        iconSprite.spriteName = Game.Singleton<ItemMapping>.It.Get(propData.sIconId, true).sprite;
        if (Statics.ItemAtlase != null)
        {
            iconSprite.atlas = Statics.ItemAtlase;
        }
    }

    public void RefreshNumberView()
    {
        // Redraws only the count, for a partial sale that leaves the row in place.
        numberLabel.text = propData.iCount.ToString();
    }
}
