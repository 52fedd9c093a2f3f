/*
 * Inspection panel that shows up to nine item slots, each with an icon and a label, above a
 * background that pops in and out. Show closes any open panel, instantiates the view, then calls
 * UpdateData, RefreshView and the pop-in animation in that order. Clicking a slot that holds an
 * item with a non-empty id at index 6 broadcasts OpenPropWindow with that id. Clicking the confirm
 * button or the block sprite pops the background out, then closes the panel, and when pointId is
 * not negative it also broadcasts ReloadAdventureRolesData.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using DG.Tweening;
using DG.Tweening.Core;

namespace Game
{
    /// <summary>
    /// 冒险检视面板
    /// </summary>
    class AdventurePickUpPanelCtrl : CtrlBase<AdventureModel, AdventurePickUpPanelCtrl>, ICtrlBase
    {
        public AdventurePickUpPanelCtrl()
            : base()
        {
        }

        /// <summary>
        /// Slot buttons are looked up as ItemBtnView0 to ItemBtnView8; btnClick parses the index
        /// back out of these names, so the child names must keep this form.
        /// </summary>
        protected override void InitLinks()
        {
            items = new List<UIButton>();
            for (int i = 0; i < 9; i++)
            {
                items.Add(GetChildUIButton("ItemBtnView" + i));
            }
            sureBtn = GetChildUIButton("sureBtn");
            block = GetChildUISprite("block");
        }

        protected override void InitEventListeners()
        {
            foreach (var q in items)
            {
                UIEventListener.Get(q.gameObject).onClick += btnClick;
            }
            UIEventListener.Get(sureBtn.gameObject).onClick += btnClick;
            UIEventListener.Get(block.gameObject).onClick += btnClick;
        }


        /// <summary>
        /// One handler serves every button and dispatches on the clicked GameObject's name.
        /// </summary>
        void btnClick(GameObject go)
        {
            string name = go.name;
            switch (name)
            {
                case "sureBtn":
                case "block":
                    Hide();
                    // A negative pointId closes the panel without asking for the roles data to
                    // reload.
                    if (this.pointId >= 0) Messenger.Broadcast(NotifyTypes.ReloadAdventureRolesData);
                    break;
                default:
                    if (name.IndexOf("ItemBtnView") >= 0)
                    {
                        // For example "ItemBtnView4" gives index 4; a slot past the end of
                        // itemsData is ignored.
                        int index = int.Parse(name.Replace("ItemBtnView", string.Empty));
                        if (itemsData.Count > index)
                        {
                            var item = (JArray)itemsData[index];
                            // An empty id at index 6 means the item opens no prop window; any
                            // other value is cast to int and throws if it is not numeric.
                            if (item[6].ToString() != string.Empty)
                            {
                                Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, (int)item[6]);
                            }
                        }
                    }
                    break;
            }
        }

        #region 数据


        List<UIButton> items;
        UIButton sureBtn;
        UISprite block;
        int worldMapId, areaId, pointId;
        JArray itemsData;

        /// <summary>
        /// Data layout is [worldMapId, areaId, pointId, items]; each item is an array whose index 0
        /// is the icon id, index 3 the label text and index 6 the prop id.
        /// </summary>
        public void UpdateData(JArray data)
        {
            this.worldMapId = (int)data[0];
            this.areaId = (int)data[1];
            this.pointId = (int)data[2];
            this.itemsData = (JArray)data[3];
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);

            // Child 0 of each slot is the icon and child 1 the label; with 3 items, slots 0 to 2
            // are filled and slots 3 to 8 have both children hidden.
            for (int i = 0; i < items.Count; i++)
            {
                var btn = items[i];
                var t = btn.gameObject.transform;
                var spr = t.GetChild(0).gameObject;
                var lab = t.GetChild(1).gameObject;
                if (itemsData.Count > i)
                {
                    var item = (JArray)itemsData[i];
                    spr.SetActive(true);
                    var uisprite = spr.GetComponent<UISprite>();
                    Statics.SetIconIdToUISprite(uisprite, item[0].ToString(), false);
                    lab.SetActive(true);
                    lab.GetComponent<UILabel>().text = item[3].ToString();
                }
                else
                {
                    spr.SetActive(false);
                    lab.SetActive(false);
                }
            }
        }

        public void BringForward()
        {
            NGUITools.BringForward(gameObject);
        }

        /// <summary>
        /// Animates only the child named bg; the default during of -1 is passed through unchanged
        /// to PopAnimate.
        /// </summary>
        public void DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        {
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(gameObject, "bg", false), flag, onComplete, during);
        }
        #endregion


        #region 静态方法
        #region 显示方式
        public static void Show(JArray data)
        {
            Close();
            Action<GameObject> action = window =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.DoPopAnimate(true, null);
            };
            CtrlBase<AdventureModel, AdventurePickUpPanelCtrl>.InstantiateView("Views/AdventureView/AdventurePickUpPanelView", action);
        }


        /// <summary>
        /// Acts through ctrl rather than this, and Close runs in the animation's completion
        /// callback, so the panel stays until the pop-out ends.
        /// </summary>
        public void Hide()
        {
            if (ctrl != null) ctrl.DoPopAnimate(false, () =>
            {
                AdventurePickUpPanelCtrl.Close();
            });
        }

        public static void MakeBringForward()
        {
            if (ctrl != null) ctrl.BringForward();
        }
        #endregion

        #endregion
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
