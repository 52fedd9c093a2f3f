/*
 * Renders one diamond-purchase reward row that shows only its first drop. Heroes are drawn as a
 * role portrait on a quality background, and other drops as an item icon with a count. Awake wires
 * the claim button and the portrait click once. The claim button checks the panel's diamond total
 * before posting, and DiamondRechargeCtrl calls GetDiamondRechargePrizeEcho to switch the row to
 * claimed.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class DiamondPrizeItem : BaseListItem
    {
        public DiamondRechargeModel.Item data;

        private UILabel diamondLabel;
        private UISprite roleBg;
        private UIButton button;
        private UILabel tipLabel;

        UISprite itemSprite;
        UILabel NumberLabel;
        GameObject NumberSprite;

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            data = (DiamondRechargeModel.Item)obj;
            RefreshView();
        }

        private void RefreshView()
        {
            diamondLabel.text = data.needDiamondAmount.ToString();

            // With an empty drop list, only the diamond label and the claim state below are
            // updated.
            if (data.list.Count > 0)
            {
                DropModel drop = data.list[0];
                // Heroes clear the item icon and hide the count, and the drop's quality picks the
                // background sprite.
                if (drop.dropType == DropType.Hero)
				{
					Statics.AddRole(roleBg.gameObject, drop.sIconId, 2);
                    itemSprite.spriteName = string.Empty;
                    roleBg.spriteName = Singleton<QualityMapping>.It.Get(drop.iQuality.ToString()).sprite;
                    NumberLabel.gameObject.SetActive(false);
                    NumberSprite.gameObject.SetActive(false);
                }
                else
                {
                    // Non-hero drops get the fixed box background and show their count.
                    itemSprite.spriteName = Singleton<ItemMapping>.It.Get(drop.sIconId).sprite;
                    roleBg.spriteName = "baoxianggezi";
                    NumberLabel.gameObject.SetActive(true);
                    NumberSprite.gameObject.SetActive(true);
                    NumberLabel.text = drop.iCount.ToString();
                }
            }

            // Unclaimed rows show the button and claimed rows the tip; SetActive is called only
            // when the state differs.
            if (button.gameObject.activeSelf != !data.gotFlag)
            {
                button.gameObject.SetActive(!data.gotFlag);
            }
            if (tipLabel.gameObject.activeSelf != data.gotFlag)
            {
                tipLabel.gameObject.SetActive(data.gotFlag);
            }
        }

        private void OnItemClick(GameObject go)
        {
            // As in the display, a click acts on the first drop only. Types other than prop, hero
            // and resource open nothing.
            if (data.list.Count > 0)
            {
                DropModel drop = data.list[0];

                if (drop.dropType == DropType.Prop)
                {
                    Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, drop.iRelationId);
                }
                else if (drop.dropType == DropType.Hero)
                {
                    Messenger.Broadcast<int>(NotifyTypes.OpenSignInRoleWindow, drop.iRelationId);
                }
                else if (drop.dropType == DropType.Resource)
                {
                    Messenger.Broadcast<int>(NotifyTypes.OpenResourceItemWindow, drop.iRelationId);
                }
            }
        }

        void Awake()
        {
            diamondLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "DiamondLabel");
            roleBg = NGUIUtility.GetChildComponent<UISprite>(gameObject, "RoleBGSprite");
            button = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
            tipLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "TipLabel");
            itemSprite = NGUIUtility.GetChildComponent<UISprite>(roleBg.gameObject, "ItemSprite");
            NumberLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Number");
            NumberSprite = NGUIUtility.GetChild(gameObject, "NumberSprite");

            EventDelegate.Add(button.onClick, OnButtonClick);
            // Assigning with = replaces any earlier click handler on the portrait rather than
            // adding another one.
            UIEventListener.Get(roleBg.gameObject).onClick = OnItemClick;
        }

        private void OnButtonClick()
        {
            // Compares against the total in the model reached through DiamondRechargeCtrl.ctrl.
            // For example, needing 500 with 320 held alerts a shortfall of 180 and posts nothing.
            if (data.needDiamondAmount > DiamondRechargeCtrl.ctrl.model.diamondsAmount)
            {
                AlertCtrl.Show(string.Format(Localization.Get("zczxz"), (data.needDiamondAmount - DiamondRechargeCtrl.ctrl.model.diamondsAmount)));
                return;
            }
            // The payload array holds 1 followed by the row id.
            NetWork.Post(Modules.GetDiamondRechargePrize, new JArray(1, data.id));
        }

        private void Update()
        {

        }

        /// <summary>
        /// Changes only visibility; the controller sets gotFlag on the model item.
        /// </summary>
        public void GetDiamondRechargePrizeEcho()
        {
            button.gameObject.SetActive(false);
            tipLabel.gameObject.SetActive(true);
        }
    }
}
