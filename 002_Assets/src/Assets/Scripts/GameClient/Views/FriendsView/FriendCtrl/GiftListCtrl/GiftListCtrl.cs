/*
 * Popup listing gifts. Show instantiates the view; once it loads, UpdateData turns the first
 * element of the server array into GiftListModel.Gift entries. RefreshView then adds one GiftItem
 * per gift to the grid before the panel is brought forward and popped in. The close button, the
 * mask and SendGiftEcho all close it through the same pop-out animation.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class GiftListCtrl : CtrlBase<GiftListModel, GiftListCtrl>, ICtrlBase
    {
        private GameObject bg;
        private UIGrid grid;

        protected override void InitLinks()
        {
            bg = GetChild("BG");
            grid = GetChildComponent<UIGrid>("Grid");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("CloseButton").onClick, PopDown);
            UIEventListener.Get(GetChild("MaskSprite")).onClick += go => PopDown();
        }

        public void UpdateData(JArray data)
        {
            model.giftList = new List<GiftListModel.Gift>();
            // Expects data[0] to be an array of gift arrays. For example, [[g1, g2]] yields two
            // gifts. The list is replaced, not appended.
            foreach (var gift in (JArray)data[0])
            {
                model.giftList.Add(new GiftListModel.Gift((JArray)gift));
            }
        }

        public void RefreshView()
        {
            GameObject itemPrefab = Global.It.LoadPrefabs("Views/FriendsView/GiftItem") as GameObject;
            foreach (var gift in model.giftList)
            {
                // Each item gets this controller and its gift before its own refresh. New rows are
                // added to whatever the grid already holds.
                GiftItemCtrl item = NGUITools.AddChild(grid.gameObject, itemPrefab).AddComponent<GiftItemCtrl>();
                item.UpdateData(this, gift);
                item.RefreshView();
            }
            // Reposition lays out the children added above.
            grid.Reposition();
        }

        //赠送或回赠成功后关闭
        public void SendGiftEcho(JArray data)
        {
            PopDown();
        }

        private void PopDown()
        {
            NGUIUtility.PopAnimate(bg, false, () => { Close(); });
        }

        public static void Show(JArray data)
        {
            InstantiateView("Views/FriendsView/GiftListView", window =>
            {
                GiftListCtrl c = window.GetComponent<GiftListCtrl>();
                c.UpdateData(data);
                c.RefreshView();
                NGUITools.BringForward(window);
                NGUIUtility.PopAnimate(c.bg, true);
            });
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
