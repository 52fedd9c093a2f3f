/*
 * Pops up a detail card for one item showing its title, description, icon and quality frame. Show
 * takes a quality id and an item id and looks both up in the Mapping XML to get sprite names, then
 * RefreshView draws them. The pop-in animation plays only when the view is first created. okBtn
 * and the block both close the card through a pop-out animation followed by Close.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using System.Collections.Generic;

namespace Game
{
    class ItemInfoPanelCtrl : CtrlBase<ModelBase, ItemInfoPanelCtrl>, ICtrlBase
    {
        //标题
        private UILabel titleLbl;
        //描述
        private UILabel descTextLbl;

        UIButton okBtn;
        //图标
        UISprite iconBg;
        UISprite icon;

        UISprite block;

        /// <summary>
        /// Found by global name in the scene, not among this view's children; the pop animations
        /// play on this object.
        /// </summary>
        GameObject bg;

        string qualityId;
        string spriteId;
        string title;
        string desc;

        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            descTextLbl = GetChildUILabel("descText");
            okBtn = GetChildUIButton("okBtn");
            iconBg = GetChildUISprite("iconBg");
            icon = GetChildUISprite("icon");
            block = GetChildUISprite("block");
            bg = GameObject.Find("ItemInfoPanelViewBg");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(okBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(block.gameObject).onClick += OnClick;
        }

        /// <summary>
        /// okBtn and block lead to the same close, so tapping outside the card through the block
        /// dismisses it like the button does.
        /// </summary>
        public void OnClick(GameObject go)
        {
            string name = go.name;
            switch (name)
            {
                case "okBtn":
                case "block":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        public  void UpdateData(JArray data)
        {

        }

        /// <summary>
        /// The quality id becomes the "sprite" attribute of its quality entry and the item id
        /// becomes the "spriteName" attribute of its item entry. Name and description are stored as
        /// given.
        /// </summary>
        public void UpdateData(string qualityid, string spriteid, string name, string description)
        {
            qualityId = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", qualityid, true).Attributes["sprite"].Value;
            spriteId = Mapping.GetMapping(Mapping.XmlFile.Items, "item", spriteid, true).Attributes["spriteName"].Value;
            title = name;
            desc = description;
        }

        public  void RefreshView()
        {
            titleLbl.text = title;
            descTextLbl.text = desc;
           
            Statics.SetIconIdToUISprite(icon.GetComponent<UISprite>(), spriteId);
            iconBg.GetComponent<UISprite>().spriteName = qualityId;
            // The scroll reset is delayed by one frame so that it runs after the new description
            // text has been set.
            StartCoroutine(_rf());
        }

        IEnumerator _rf()
        {
            yield return null;
            // Requires the description label's parent to carry a UIScrollView.
            descTextLbl.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        public void show()
        {
            NGUIUtility.PopAnimate(bg, true);
        }

        public void hide()
        {
            NGUIUtility.PopAnimate(bg, false, () =>
            {
                Close();
            });
        }


        /// <summary>
        /// When the card is already open, only its content is replaced and the pop-in does not
        /// repeat.
        /// </summary>
        public new static void Show(string qualityid, string spriteid, string name, string description)
        {
            if (ctrl == null)
            {
                InstantiateView("Views/MallView/ItemInfoPanelView", window =>
                {
                    ctrl.UpdateData(qualityid, spriteid, name, description);
                    ctrl.RefreshView();
                    ctrl.show();
                });
            }
            else
            {
                ctrl.UpdateData(qualityid, spriteid, name, description);
                ctrl.RefreshView();
            }
            
        }

        /// <summary>
        /// Does nothing when no card is open; otherwise Close runs after the pop-out finishes.
        /// </summary>
        public new static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }
    }
}
