/*
 * Shows a pop-up of actions for one friend row. The static Show instantiates the view, and its
 * callback passes the MyFriendCtrl row to UpdateData and then calls RefreshView. RefreshView fills
 * in the name, wires the detail, delete and fight buttons and pops the container in. Detail
 * broadcasts a request to open the friend info window, delete asks for confirmation before posting
 * DelFriend, and fight posts FriendFight straight away. Tapping the mask, or DelFriendEcho after a
 * delete, pops the container out and closes the window.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class HandleFriendCtrl : CtrlBase<ModelBase, HandleFriendCtrl>, ICtrlBase
    {
        /// <summary>
        /// Friend record taken from the row. RefreshView and every button handler read it, so
        /// UpdateData must run before them.
        /// </summary>
        private FriendsModel.MyFriendsData.Friend data;
        private MyFriendCtrl item;
        private UISprite container;
        private UISprite maskSprite;
        protected override void InitLinks()
        {
            container = GetChildUISprite("BGSprite");
            maskSprite = GetChildComponent<UISprite>("MaskSprite");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(maskSprite.gameObject).onClick += SlideOut;
        }

        private void SlideOut(GameObject go)
        {
            // Close runs only in the completion callback, so the window stays up until the pop-out
            // animation has finished.
            NGUIUtility.PopAnimate(container.gameObject, false, () =>
            {
                Close();
            });
        }
        public void UpdateData(JArray data)
        {

        }
        public void UpdateData(MyFriendCtrl da)
        {
            this.item = da;
            this.data = da.data;
        }
        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            GetChildUILabel("NameLabel").text = data.sNickName;
            EventDelegate.Add(GetChildUIButton("DetailButton").onClick, OnDetailButtonClick); 
            EventDelegate.Add(GetChildUIButton("DelButton").onClick, OnDelButtonClick); 
            EventDelegate.Add(GetChildUIButton("FightButton").onClick, OnFightButtonClick);
            NGUIUtility.PopAnimate(container.gameObject, true, null);
        }

        private void OnDetailButtonClick()
        {
            Messenger.Broadcast<string,string>(NotifyTypes.OpenFriendInfoWindow, data.sFriendId,string.Empty);
        }

        private void OnDelButtonClick()
        {
            ConfirmCtrl.Show(string.Format(Localization.Get("qrschy"),data.sNickName), () => {
                // The friend id is sent as the single element of a JSON array, the same shape the
                // fight request uses.
                JArray j = new JArray(data.sFriendId);
                NetWork.Post(Modules.DelFriend,j);
            });
        }

        private void OnFightButtonClick()
        {
            NetWork.Post(Modules.FriendFight, new JArray(data.sFriendId));
        }

        public void DelFriendEcho()
        {
            // Null is passed because SlideOut never reads its argument.
            SlideOut(null);
        }

        public static new void Show(MyFriendCtrl item)
        {
            System.Action<GameObject> callback = window =>
            {
                HandleFriendCtrl ctrl = window.GetComponent<HandleFriendCtrl>();
                ctrl.UpdateData(item);
                ctrl.RefreshView();
            };
            InstantiateView("Views/FriendsView/HandleFriendView", callback);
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
