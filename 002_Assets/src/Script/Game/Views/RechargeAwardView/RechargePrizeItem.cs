/*
 * Fills one row of the recharge reward list from a RechargePrizeModel.Item and handles claiming
 * it. RefreshView must run first: it stores the item and the owning RechargePrizeCtrl, binds the
 * widgets and builds up to six drop icons. A click calls GetPrize, which records this row on the
 * controller's model and posts a claim request carrying the item id. RechargePrizeEcho then opens
 * the prize window with the item's drops and switches the row to its claimed look.
 */
using UnityEngine;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Game {
    public class RechargePrizeItem : UIMerthodExtension {
        RechargePrizeModel.Item data;
        RechargePrizeCtrl fatherCtrl;

        UIButton button;
        UILabel tiplabel;
        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {

        }
        public void RefreshView(RechargePrizeModel.Item item, GameObject prop, GameObject role, RechargePrizeCtrl ctrl) {
            data = item;
            fatherCtrl = ctrl;
            var costLabel = GetChildUILabel("CostLabel");
            button = GetChildUIButton("Button");
            // Adding UIDragScrollView lets a drag that starts on the button still scroll the
            // parent list.
            button.gameObject.AddComponent<UIDragScrollView>().scrollView = fatherCtrl.scrollView;
            var grid = this.GetChildComponent<UIGrid>("Grid");
            tiplabel = NGUIUtility.GetChildUILabel(gameObject,"TipLabel");
            costLabel.text = item.iNeedDiamonds.ToString();
            // Claimed rows show the tip label in place of the button. Only unclaimed rows get a
            // click handler, and EventDelegate.Set replaces any handler already on the button.
            if (item.receivedFlag) {
                button.gameObject.SetActive(false);
                tiplabel.gameObject.SetActive(true);
            } else {
                tiplabel.gameObject.SetActive(false);
                EventDelegate.Set(button.onClick, GetPrize);
            }
            // At most six drops are drawn. With 9 in the list, maxCount is 6 and indices 0–5 are
            // drawn.
            for (int i = 0, maxCount = Mathf.Min(6, item.list.Count); i < maxCount; i++) {
                var drop = item.list[i];
                if (drop.dropType != DropType.Hero) {
                    var obj = NGUITools.AddChild(grid.gameObject, prop);
                    obj.AddComponent<UIDragScrollView>().scrollView = fatherCtrl.scrollView;
                    var numberLabel = NGUIUtility.GetChildUILabel(obj, "NumberLabel");
                    var iconSprite = NGUIUtility.GetChildUISprite(obj, "IconSprite");

                    numberLabel.text = drop.iCount.ToString();
                    Statics.SetIconIdToUISprite(iconSprite, drop.sIconId, false);
                } else {
                    var obj = NGUITools.AddChild(grid.gameObject, role);
                    var iconSprite = NGUIUtility.GetChildComponent<UI2DSprite>(obj, "RoleSprite");
                    var sprite = obj.GetComponent<UISprite>();
                    sprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", drop.iQuality.ToString(), true).Attributes["sprite"].Value;
                    Statics.Set2DSpriteToUI2DSprite(iconSprite, drop.sIconId, new Vector3(1.5f, 1.5f, 1f), 6, 0, 32);
                }
            }
            grid.repositionNow = true;
        }
        public void GetPrize() {
            // Recorded on the controller's model before the request is posted.
            fatherCtrl.model.selectedItem = this;
            NetWork.Post(Modules.GetRechargePrize,new JArray(data.iId));
        }

        internal void RechargePrizeEcho() {
            Messenger.Broadcast<PrizeListModel>(NotifyTypes.OpenPrizeWindow, new PrizeListModel { sTitle = string.Empty, sDesc = Localization.Get("zdygwm"), sIconId = PlayerModel.instance.sHeorIconId, iQuality = PlayerModel.instance.iHeroQuality, list = data.list });
            // This is the same claimed look that RefreshView sets when receivedFlag is true.
            button.gameObject.SetActive(false);
            tiplabel.gameObject.SetActive(true);
        }
    }
}
