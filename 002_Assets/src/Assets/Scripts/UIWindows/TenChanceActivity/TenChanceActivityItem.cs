/*
 * Renders one prize row of the ten-chance activity list and handles its two clicks. The list calls
 * OnSetItemData with a TenChanceActivityModel.Item, and only the item's first drop is drawn. A
 * hero drop shows a portrait on a quality background; any other drop shows an icon on a chest
 * frame with a count. The claim button checks the current times amount on
 * TenChanceActivityCtrl.ctrl before posting a claim for the item id. The icon click opens a detail
 * window chosen by drop type.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Game;
using UnityEngine;

namespace Game
{
    public class TenChanceActivityItem : BaseListItem
    {
        public TenChanceActivityModel.Item data;
        private UILabel diamondLabel;
        private UISprite roleBg;
        private UIButton button;
        private UILabel tipLabel;
        private UISprite itemSprite;
        private UILabel NumberLabel;
        private GameObject NumberSprite;
        private UILabel CountLabel;


        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            data = (TenChanceActivityModel.Item)obj;
            RefreshView();
        }

        private void RefreshView()
        {
            CountLabel.text = string.Format(Localization.Get("ljslnc"), data.needTimesAmount);
            // An item with no drops keeps whatever icon was set before; only the count text and
            // claim state update.
            if (data.list.Count > 0)
            {
                Game.DropModel dropModel = data.list[0];
                if (dropModel.dropType == Game.DropType.Hero)
                {
                    Statics.AddRole(roleBg.gameObject, dropModel.sIconId, 2);
                    // Clearing the icon layer leaves only the hero portrait showing.
                    itemSprite.spriteName = string.Empty;
                    roleBg.spriteName = Singleton<QualityMapping>.It.Get(dropModel.iQuality.ToString()).sprite;

                    NumberLabel.gameObject.SetActive(false);
                    NumberSprite.gameObject.SetActive(false);
                }
                else
                {

                    Statics.SetIconIdToUISprite(itemSprite, dropModel.sIconId, false);
                    roleBg.spriteName = "baoxianggezi";

                    NumberLabel.gameObject.SetActive(true);
                    NumberSprite.gameObject.SetActive(true);
                    NumberLabel.text = dropModel.iCount.ToString();
                }
            }
            // Exactly one of the claim button and the claimed tip is visible.
            button.gameObject.SetActive(!data.gotFlag);
            tipLabel.gameObject.SetActive(data.gotFlag);
        }

        private void OnItemClick(GameObject go)
        {
            if (data.list.Count > 0)
            {
                Game.DropModel dropModel = data.list[0];
                // Drop types other than prop, hero and resource open nothing.
                if (dropModel.dropType == Game.DropType.Prop)
                {
                    Messenger.Broadcast(NotifyTypes.OpenPropWindow, dropModel.iRelationId);
                }
                else if (dropModel.dropType == Game.DropType.Hero)
                {
                    Messenger.Broadcast(NotifyTypes.OpenSignInRoleWindow, dropModel.iRelationId);
                }
                else if (dropModel.dropType == Game.DropType.Resource)
                {
                    Messenger.Broadcast(NotifyTypes.OpenResourceItemWindow, dropModel.iRelationId);
                }
            }
        }

        private void Awake()
        {
            CountLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "CountLabel");
            roleBg = NGUIUtility.GetChildComponent<UISprite>(gameObject, "RoleBGSprite");
            button = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
            tipLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "TipLabel");
            // The icon sprite is a child of the role background, not of the row itself.
            itemSprite = NGUIUtility.GetChildComponent<UISprite>(roleBg.gameObject, "ItemSprite");

            NumberLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Number");
            NumberSprite = NGUIUtility.GetChild(gameObject, "NumberSprite");

            EventDelegate.Add(button.onClick, OnButtonClick);
            // Assigning with = replaces any earlier click handler on that background.
            UIEventListener.Get(roleBg.gameObject).onClick = OnItemClick;
        }

        private void OnButtonClick()
        {
            // Example: needing 10 with 7 done shows an alert stating 3 remaining and sends no
            // request.
            if (data.needTimesAmount > TenChanceActivityCtrl.ctrl.model.timesAmount)
            {
                AlertCtrl.Show(string.Format(Localization.Get("zslnc"), data.needTimesAmount - TenChanceActivityCtrl.ctrl.model.timesAmount));
                return;
            }
            // The request body is a one-element array holding the item id.
            NetWork.Post(Modules.GetTenChanceActivityPrize, new JArray(data.id));
        }
    }
}
