/*
 * Controls the delete-friends window. Show instantiates it, fills the model from the first slot of
 * the friends-list reply, passes the friends to the list view and slides the window in. After a
 * successful delete, DelFriendEcho removes the selected friend from both the model and the list
 * view. The explicit ICtrlBase members forward to the base class so that WindowManager can handle
 * this window.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class DelFriendsCtrl : CtrlBase<DelFriendsModel, DelFriendsCtrl>, ICtrlBase
    {
        AdvenceListContent listView;

        protected override void InitLinks()
        {
            listView = GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, SlideOut);
        }

        //data: FriendsList的返回 [好友列表, 赠送数...]
        public void UpdateData(JArray data)
        {
            model.friendsList = new List<DelFriendsModel.Friend>();
            foreach (JArray fri in (JArray)data[0])
            {
                model.friendsList.Add(new DelFriendsModel.Friend(fri));
            }
        }

        public void RefreshView()
        {
            // The list view takes a List<object>, so the friends are cast and copied into a new
            // list.
            listView.SetData(model.friendsList.Cast<object>().ToList());
        }

        //删除成功，从列表中移除
        public void DelFriendEcho()
        {
            // selectedFriend must be non-null here, and it is cleared once the friend is removed.
            model.friendsList.Remove(model.selectedFriend.data);
            listView.RemoveItem(model.selectedFriend.data);
            model.selectedFriend = null;
        }

        void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            // Other visible windows are hidden only after the slide-in finishes; SlideOut shows
            // them again before sliding away.
            Slide(true, Vector3.up, () => { HideAllVisibleWindow(); });
        }

        void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => { Close(); });
        }

        public static void Show(JArray data)
        {
            InstantiateView("Views/FriendsView/DelFriendsView", window =>
            {
                DelFriendsCtrl c = window.GetComponent<DelFriendsCtrl>();
                c.UpdateData(data);
                c.RefreshView();
                c.SlideIn();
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
