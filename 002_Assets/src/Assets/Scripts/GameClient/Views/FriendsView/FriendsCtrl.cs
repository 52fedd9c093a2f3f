/*
 * Controls a four-page friends panel whose tab toggles are named "Tab N". Create instantiates the
 * view, slides it in if it was not already showing, stores the first tab and asks the server for
 * that tab's data. Each "Echo" method rebuilds the matching model data and then refreshes its
 * page. Every refresh calls CheckInitedState, which does one-time page and tab setup. After that
 * setup, OnTabChange reads the tab number from the toggle name and requests that tab's data.
 * Event-notice replies find the row by message id and update both the on-screen item, if one
 * exists, and the model entry. The Setting page flips between NeedVerify and NoVerify through
 * argeeTypeToChange, and argeeType only takes the new value when the server echo arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class FriendsCtrl : CtrlBase<FriendsModel, FriendsCtrl>, ICtrlBase
    {
        /// <summary>
        /// Pages are indexed by tab value minus one: content1 holds the friend list, content2
        /// add-friend, content3 event notices and mail, and content4 settings.
        /// </summary>
        GameObject content1;
        GameObject content2;
        GameObject content3;

        /// <summary>
        /// Makes sure CheckInitedState's page and toggle setup, including adding the tab listeners,
        /// runs once.
        /// </summary>
        bool bInited = false;

        /// <summary>
        /// Stays false until the first RefreshAddFriendsView wires the search button. Until then,
        /// UpdateAddFriendsView rebuilds addFriendData on every update.
        /// </summary>
        bool content2Inited = false;
        bool content3Inited = false;

        GameObject content4;

        GameObject eventNoticeTip;
        GameObject mailTip;

        /// <summary>
        /// Posts an empty heartbeat request each time the panel is enabled. ReceiveGiftEcho posts
        /// the same request after a gift is claimed.
        /// </summary>
        void OnEnable()
        {
            NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f);
        }

        void Update()
        {

        }
        /// <summary>
        /// Resolves the four pages and two notice dots and hides both dots; UpdateAllNotice shows
        /// them later. The mail dot sits under content3's GetButton, so content3 must be resolved
        /// first.
        /// </summary>
        protected override void InitLinks()
        {
            content1 = GetChild("Content 1");
            content2 = GetChild("Content 2");
            content3 = GetChild("Content 3");
            content4 = GetChild("Content 4");

            eventNoticeTip = GetChild("TipSprite");
            mailTip = NGUIUtility.GetChild(this.content3, "BottomContainer/GetButton/DotSprite");

            eventNoticeTip.SetActive(false);
            mailTip.SetActive(false);
        }
        /// <summary>
        /// Every page's BackButton slides the whole panel out; content3 also gets the receive-mail
        /// and write-mail buttons.
        /// </summary>
        protected override void InitEventListeners()
        {
            UIButton content1ReturnButton = NGUIUtility.GetChildComponent<UIButton>(content1, "BackButton");
            EventDelegate.Add(content1ReturnButton.onClick, SlideOut);

            UIButton content2ReturnButton = NGUIUtility.GetChildComponent<UIButton>(content2, "BackButton");
            EventDelegate.Add(content2ReturnButton.onClick, SlideOut);

            UIButton content3ReturnButton = NGUIUtility.GetChildComponent<UIButton>(content3, "BackButton");
            EventDelegate.Add(content3ReturnButton.onClick, SlideOut);

            UIButton content3Button1 = NGUIUtility.GetChildComponent<UIButton>(content3, "GetButton");
            EventDelegate.Add(content3Button1.onClick, OnGetLetter);

            UIButton content3Button2 = NGUIUtility.GetChildComponent<UIButton>(content3, "SendButton");
            EventDelegate.Add(content3Button2.onClick, OnSendLetter);

            UIButton content4ReturnButton = NGUIUtility.GetChildComponent<UIButton>(content4, "BackButton");
            EventDelegate.Add(content4ReturnButton.onClick, SlideOut);
        }

        private void OnGetLetter()
        {
            Messenger.Broadcast(NotifyTypes.CallReceiveMailPanel);
        }

        private void OnSendLetter()
        {
            // Sends an eight-element payload of a true flag, a zero and six empty strings; what
            // each field means is up to the listener of ShowReadWriteMailPanel.
            Messenger.Broadcast(NotifyTypes.ShowReadWriteMailPanel, new JArray(
                            true,
                            0,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty));
        }

        public void UpdateData(JArray data)
        {
        }
        public void RefreshView()
        {

        }

        /// <summary>
        /// 初始化各个Layer内容
        /// </summary>
        void CheckInitedState()
        {
            // On the first call, all four pages are activated, and then every page except the
            // first tab's is deactivated. For example, a firstTabToShow value of 3 keeps
            // contents[2] active and turns on only the toggle named "Tab 3". HideLoading runs on
            // every call, not just the first.
            if (!bInited)
            {
                //获取各个Tab对象
                UIToggle[] tabs = this.gameObject.GetComponentsInChildren<UIToggle>();
                model.currenTab = model.firstTabToShow;

                GameObject[] contents = new GameObject[] { content1, content2, content3, content4 };
                foreach (GameObject _gobj in contents)
                {
                    _gobj.SetActive(true);
                }

                NGUITools.BringForward(this.gameObject);

                for (int i = 0; i < contents.Length; i++)
                {
                    if (i == (int)(model.firstTabToShow) - 1)
                        continue;

                    GameObject content1 = contents[i];
                    content1.SetActive(false);
                }

                foreach (UIToggle tab in tabs)
                {
                    // Only the toggle whose name matches the first tab is switched on. The
                    // listeners are added in the loop after this one, so these setup assignments
                    // do not trigger OnTabChange.
                    tab.value = tab.name == ("Tab " + (int)model.firstTabToShow);
                }

                foreach (UIToggle tab in tabs)
                {
                    EventDelegate.Add(tab.onChange, OnTabChange);
                }

                bInited = true;
            }

            HideLoading();
        }

        void OnTabChange()
        {
            // onChange fires for the toggle being turned off as well as the one turned on, so only
            // the newly active toggle acts.
            UIToggle toggle = UIToggle.current;

            if (toggle.value)
            {
                // The tab number is taken from the toggle name, for example "Tab 2" gives 2, which
                // is cast to Tabs and both stored and requested.
                Regex sReg = new Regex(@"Tab (\d+)");
                short _iTabIndex = Convert.ToInt16(sReg.Match(toggle.name).Groups[1].ToString());

                model.currenTab = (FriendsModel.Tabs)_iTabIndex;

                GetTabInfo((FriendsModel.Tabs)_iTabIndex);
            }
        }

        /// <summary>
        /// 向下滑出
        /// </summary>
        void SlideOut()
        {
            // Re-shows the windows that SlideIn hid and brings this panel forward before sliding
            // it down and closing it.
            ShowAllVisibleWindow();
            NGUITools.BringForward(this.gameObject);

            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        /// <summary>
        /// 向上滑入
        /// </summary>
        void SlideIn()
        {
            // Hides the other visible windows only after the slide-up finishes, which pairs with
            // SlideOut's ShowAllVisibleWindow.
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
            });
        }

        /// <summary>
        /// 请求好友列表
        /// </summary>
        void GetFriendsInfo()
        {
            NetWork.Post(Modules.FriendsList,
                            new JArray());
        }

        /// <summary>
        /// 好友列表返回
        /// </summary>
        /// <param name="data"></param>
        public void MyFrinedsInfoEcho(JArray data)
        {
            UpdateMyFriendsView(data);
            RefreshMyFriendsView();
        }

        /// <summary>
        /// 更新Model数据
        /// </summary>
        /// <param name="data"></param>
        void UpdateMyFriendsView(JArray data)
        {
            JArray bb = data[0] as JArray;

            model.myFrinedsData = new FriendsModel.MyFriendsData()
            {
                friendsList = new List<FriendsModel.MyFriendsData.Friend>()
            };

            FriendsModel.MyFriendsData md = model.myFrinedsData;

            for (int i = 0; i < bb.Count; i++)
            {
                var a = bb[i];

                md.friendsList.Add(new FriendsModel.MyFriendsData.Friend(a as JArray));
            }

            md.iSendGiftCount = (int)data[1];
            md.iMaxSendGiftCount = (int)data[2];
            md.iGetGiftCount = (int)data[3];
            md.iMaxGetGiftCount = (int)data[4];
        }

        /// <summary>
        /// 刷新View
        /// </summary>
        void RefreshMyFriendsView()
        {
            // Refreshing may be the first thing drawn after Create, so the one-time tab setup has
            // to happen first.
            CheckInitedState();

            FriendsModel.MyFriendsData md = model.myFrinedsData;

            UIScrollView scrollView = NGUIUtility.GetChildComponent<UIScrollView>(content1, "Scroll View");

            //该界面的ScrollView换成了AdvenceListContent方式处理
            var listContent = scrollView.GetComponentInChildren<AdvenceListContent>();
            // AdvenceListContent takes an untyped list, so the friend rows are cast to object
            // before they are handed over.
            listContent.SetData(md.friendsList.Cast<object>().ToList());

            RefreshMyFriendBottomInfo();
        }

        /// <summary>
        /// 刷新MyFriend界面底部的信息
        /// </summary>
        public void RefreshMyFriendBottomInfo()
        {
            FriendsModel.MyFriendsData md = model.myFrinedsData;

            UILabel friendCountLabel = NGUIUtility.GetChildComponent<UILabel>(content1, "FriendCountLabel");
            UILabel onLineCountLabel = NGUIUtility.GetChildComponent<UILabel>(content1, "OnLineCountLabel");
            UILabel sendGitCountLabel = NGUIUtility.GetChildComponent<UILabel>(content1, "SendGitCountLabel");
            UILabel getGitCountLabel = NGUIUtility.GetChildComponent<UILabel>(content1, "GetGitCountLabel");

            friendCountLabel.text = md.friendsList.Count.ToString();
            onLineCountLabel.text = md.friendsList.Count(n => n.bOnLineFlag).ToString();
            sendGitCountLabel.text = md.iSendGiftCount + "/" + md.iMaxSendGiftCount;
            getGitCountLabel.text = md.iGetGiftCount + "/" + md.iMaxGetGiftCount;
        }

        /// <summary>
        /// 赠送好友结果返回
        /// </summary>
        /// <param name="jn"></param>
        internal void SendGiftEcho(JObject jn)
        {
            if (model.currenTab == FriendsModel.Tabs.MyFriends)
            {
                model.myFrinedsData.selectedFriend.SendGiftEcho();
            }
            else if (model.currenTab == FriendsModel.Tabs.EventNotice)
            {
                JArray postData = jn["postData"] as JArray;
                int messageId = Convert.ToInt32((string)postData[2]);

                EventNoticeCtrl ctrl = GetItemByMessageId(messageId);

                FriendsModel.EventNoticeData.EventNotice noticeData = model.eventNoticeData.noticeList
                                                    .FirstOrDefault(n => n.iMessageId == messageId);

                // The row may have no live item, so the model entry is updated separately so that
                // the row shows the new state when it is redrawn from the model.
                if (ctrl != null)
                {
                    ctrl.SendGiftEcho();
                }

                if (noticeData != null)
                {
                    noticeData.type = FriendsModel.EventNoticeData.EventType.None;
                    noticeData.iconType = FriendsModel.EventNoticeData.IconType.Item;
                }
            }
        }

        /// <summary>
        /// PK好友结果返回
        /// </summary>
        /// <param name="messageId"></param>
        public void AfterPKFriend(int messageId)
        {
            if (model.currenTab == FriendsModel.Tabs.MyFriends)
            {
                model.myFrinedsData.selectedFriend.AfterPKFriend();

            }
            else if (model.currenTab == FriendsModel.Tabs.EventNotice && messageId > 0)
            {
                EventNoticeCtrl ctrl = GetItemByMessageId(messageId);

                FriendsModel.EventNoticeData.EventNotice noticeData = model.eventNoticeData.noticeList
                                                    .FirstOrDefault(n => n.iMessageId == messageId);

                if (ctrl != null)
                {
                    ctrl.HideButtonAndFadeLabel();
                }

                if (noticeData != null)
                {
                    noticeData.type = FriendsModel.EventNoticeData.EventType.None;
                    noticeData.iconType = FriendsModel.EventNoticeData.IconType.Role;
                }
            }
        }

        /// <summary>
        /// 请求添加好友信息
        /// </summary>
        void GetAddFriendsInfo()
        {
            if (model.addFriendData == null)
            {
                //推荐好友请求
                NetWork.Post(Modules.RecmondFriendsList,
                                                new JArray());
            }
        }

        /// <summary>
        /// 查找好友结果返回
        /// </summary>
        /// <param name="data"></param>
        public void SearchFriendsListEcho(JArray data)
        {
            UpdateAddFriendsView(data, true);
            RefreshAddFriendsView(true);
        }

        /// <summary>
        /// 推荐好友结果返回
        /// </summary>
        /// <param name="data"></param>
        public void RecmondFriendsListEcho(JArray data)
        {
            UpdateAddFriendsView(data, false);
            RefreshAddFriendsView(false);
        }

        /// <summary>
        /// 将返回的推荐列表和查找列表区分开
        /// </summary>
        /// <param name="jArray"></param>
        /// <param name="isSearch">返回的数据是否查找结果</param>
        void UpdateAddFriendsView(JArray jArray, bool isSearch)
        {
            JArray bb = jArray[0] as JArray;

            if (!content2Inited)
            {
                model.addFriendData = new FriendsModel.AddFriendData()
                {
                    recomndFriendsList = new List<FriendsModel.AddFriendData.Friend>(),
                    searchFriendsList = new List<FriendsModel.AddFriendData.Friend>()
                };
            }

            FriendsModel.AddFriendData md = model.addFriendData;

            if (!isSearch)
            {
                md.searchFriendsList.Clear();

                foreach (var a in bb)
                {
                    var _acount = new FriendsModel.AddFriendData.Friend(a as JArray);

                    md.recomndFriendsList.Add(_acount);
                }
            }
            else
            {
                md.searchFriendsList.Clear();
                if (bb != null && bb.Count > 0)
                {
                    md.searchFriendsList.Add(new FriendsModel.AddFriendData.Friend(bb));
                }
            }
        }

        /// <summary>
        /// Rebuilds the add-friend table from either the search list or the recommended list. The
        /// search button is wired only on the first call, together with setting content2Inited. In
        /// search mode a no-result label is added when the list is empty, and a More button is
        /// always added. The More button redraws the stored recommended list without sending a
        /// request, and the final true argument makes it a one-shot handler.
        /// </summary>
        void RefreshAddFriendsView(bool isSearch)
        {
            CheckInitedState();

            FriendsModel.AddFriendData md = model.addFriendData;

            UIScrollView scrollView = NGUIUtility.GetChildComponent<UIScrollView>(content2, "Scroll View");
            UITable table = scrollView.transform.GetChild(0).GetComponent<UITable>();

            if (!content2Inited)
            {
                UIButton searchButton = NGUIUtility.GetChildComponent<UIButton>(content2, "SearchButton");
                EventDelegate.Add(searchButton.onClick, OnSearchClick);

                content2Inited = true;
            }

            // Old rows are destroyed before new ones are added. Destroy takes effect at the end of
            // the frame, which is why repositioning is deferred.
            ClearGrid(table);

            UnityEngine.Object gridItem = Global.It.LoadPrefabs("Views/FriendsView/AddFriend");

            UILabel titleLabel = NGUIUtility.GetChildUILabel(content2, "TitleLabel");

            if (isSearch)
            {
                titleLabel.text = Localization.Get("ssjg");//搜索结果
            }
            else
            {
                titleLabel.text = Localization.Get("tjhy");//推荐好友
            }
            List<FriendsModel.AddFriendData.Friend> listSource = isSearch ? md.searchFriendsList : md.recomndFriendsList;

            //创建新界面
            for (int i = 0; i < listSource.Count; i++)
            {
                var friend = listSource[i];

                GameObject go = NGUITools.AddChild(table.gameObject, gridItem as GameObject);
                AddFriendCtrl ctrl = go.AddComponent<AddFriendCtrl>();

                ctrl.UpdateData(this, friend);
                ctrl.RefreshView();
            }

            if (isSearch)
            {
                // The two list modes use different horizontal offsets for the table: -228 for
                // search results and -242 for recommendations.
                table.transform.localPosition = new Vector3(-228f, 0f, 0);

                if (md.searchFriendsList.Count == 0)
                {
                    // 添加No Result的提示
                    UnityEngine.Object noResultPrefab = Global.It.LoadPrefabs("Views/FriendsView/NoResultLabel");

                    GameObject noResult = NGUITools.AddChild(table.gameObject, noResultPrefab as GameObject);
                }

                //更多按钮
                UnityEngine.Object moreButtonPrefab = Global.It.LoadPrefabs("Views/FriendsView/MoreButton");

                GameObject moreButtonGo = NGUITools.AddChild(table.gameObject, moreButtonPrefab as GameObject);

                UIButton button = moreButtonGo.GetComponentInChildren<UIButton>();
                EventDelegate.Add(button.onClick, () =>
                {
                    RefreshAddFriendsView(false);
                }, true);
            }
            else
            {
                table.transform.localPosition = new Vector3(-242f, 0f, 0);
            }

            StartCoroutine(RefreshResultLater(table, scrollView));
        }

        /// <summary>
        /// Waits one frame so the children destroyed by ClearGrid are actually gone before the
        /// table lays out and the scroll view resets.
        /// </summary>
        IEnumerator RefreshResultLater(UITable table, UIScrollView scrollView)
        {
            yield return null;

            table.Reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// 搜索点击事件
        /// </summary>
        void OnSearchClick()
        {
            UIInput clientInput = NGUIUtility.GetChildComponent<UIInput>(content2, "Search Input Field");

            if (string.IsNullOrEmpty(clientInput.value))
            {
                PopMessageCtrl.Show(Localization.Get("bnkb"), "FF0000");
                return;
            }
            else
            {
                NetWork.Post(Modules.SearchFriendsList,
                                                    new JArray(clientInput.value), 1f);
            }
        }

        /// <summary>
        /// The grid version also removes each child from the grid's list; the table version below
        /// only destroys the children.
        /// </summary>
        void ClearGrid(UIGrid grid)
        {
            List<Transform> childs = grid.GetChildList();

            childs.ForEach(child =>
            {
                UnityEngine.Object.Destroy(child.gameObject);
                grid.RemoveChild(child);
            });

            grid.repositionNow = true;
        }

        void ClearGrid(UITable table)
        {
            List<Transform> childs = table.GetChildList();

            childs.ForEach(child =>
            {
                UnityEngine.Object.Destroy(child.gameObject);
            });

            table.repositionNow = true;
        }

        /// <summary>
        /// 添加好友按钮返回
        /// </summary>
        /// <param name="jArray"></param>
        public void AddFriendEcho(JArray jArray)
        {

        }
        /// <summary>
        /// 将邮件列表信息传到好友面板 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="newMail"></param>
        internal void UpdateAllNotice(bool data, bool newMail)
        {
            if (data != eventNoticeTip.activeSelf)
            {
                eventNoticeTip.SetActive(data);
            }

            if (newMail != mailTip.activeSelf)
            {
                mailTip.SetActive(newMail);
            }
        }

        /// <summary>
        /// 请求好友消息信息
        /// </summary>
        void GetEventNoticeInfo()
        {
            NetWork.Post(Modules.EventNoticeList,
                            new JArray());
        }

        /// <summary>
        /// 好友消息列表返回
        /// </summary>
        /// <param name="jArray"></param>
        public void EventNoticeListEcho(JArray jArray)
        {
            UpdateEventNoticeView(jArray);
            RefreshEventNoticeView();
        }

        /// <summary>
        /// 更新Model数据
        /// </summary>
        /// <param name="data"></param>
        void UpdateEventNoticeView(JArray data)
        {
            model.eventNoticeData = new FriendsModel.EventNoticeData()
            {
                noticeList = new List<FriendsModel.EventNoticeData.EventNotice>()
            };

            JArray bb = data[0] as JArray;

            FriendsModel.EventNoticeData md = model.eventNoticeData;

            foreach (var a in bb)
            {
                md.noticeList.Add(new FriendsModel.EventNoticeData.EventNotice(a as JArray));
            }
        }

        /// <summary>
        /// 刷新View
        /// </summary>
        void RefreshEventNoticeView()
        {
            CheckInitedState();

            FriendsModel.EventNoticeData md = model.eventNoticeData;

            UIScrollView scrollView = NGUIUtility.GetChildComponent<UIScrollView>(content3, "Scroll View");

            var listContent = scrollView.GetComponentInChildren<AdvenceListContent>();
            listContent.SetData(md.noticeList.Cast<object>().ToList());
        }

        /// <summary>
        /// Searches only the EventNoticeCtrl components that currently exist under
        /// ScrollViewContent, and returns null for a message with no instantiated item. That is why
        /// every caller also updates the model entry on its own.
        /// </summary>
        EventNoticeCtrl GetItemByMessageId(int messageId)
        {
            AdvenceListContent listContent = NGUIUtility.GetChildComponent<AdvenceListContent>(content3, "ScrollViewContent");
            EventNoticeCtrl[] ctrls = listContent.GetComponentsInChildren<EventNoticeCtrl>();

            foreach (EventNoticeCtrl ctrl in ctrls)
            {
                if (ctrl.itemData.iMessageId == messageId)
                {
                    return ctrl;
                }
            }

            return null;
        }

        /// <summary>
        /// 处理好友请求返回
        /// </summary>
        /// <param name="da"></param>
        internal void HandleFreindRequestEcho(JObject da)
        {
            JArray postData = da["postData"] as JArray;
            int messageId = (int)postData[2];

            EventNoticeCtrl ctrl = GetItemByMessageId(messageId);

            FriendsModel.EventNoticeData.EventNotice noticeData = model.eventNoticeData.noticeList
                                                .FirstOrDefault(n => n.iMessageId == messageId);

            if (ctrl != null)
            {
                ctrl.HideButtonAndFadeLabel();
            }

            if (noticeData != null)
            {
                noticeData.type = FriendsModel.EventNoticeData.EventType.None;
                noticeData.iconType = FriendsModel.EventNoticeData.IconType.Role;
            }
        }

        void ShowLoading()
        {

        }

        void HideLoading()
        {

        }

        /// <summary>
        /// PK好友返回
        /// </summary>
        /// <param name="da"></param>
        internal void PKFreindRequestEcho(JObject da)
        {
            JArray postData = da["postData"] as JArray;
            int messageId = (int)postData[2];

            EventNoticeCtrl ctrl = GetItemByMessageId(messageId);

            FriendsModel.EventNoticeData.EventNotice noticeData = model.eventNoticeData.noticeList
                                                .FirstOrDefault(n => n.iMessageId == messageId);

            if (ctrl != null)
            {
                ctrl.HideButtonAndFadeLabel();
            }

            if (noticeData != null)
            {
                noticeData.type = FriendsModel.EventNoticeData.EventType.None;
                noticeData.iconType = FriendsModel.EventNoticeData.IconType.Role;
            }
    }

    /// <summary>
    /// 领取交易、Gm礼物返回
    /// </summary>
    /// <param name="jn"></param>
    internal void ReceiveGiftEcho(JObject jn)
    {
        FriendsModel.EventNoticeData noticeModel = model.eventNoticeData;
        JArray data = jn["data"] as JArray;

        string szMsg = (string)data[0];

        if (szMsg != string.Empty)
        {
            PopMessageCtrl.Show(szMsg);
        }

        JArray postData = jn["postData"] as JArray;
        int messageId = (int)postData[2];

        EventNoticeCtrl ctrl = GetItemByMessageId(messageId);

        FriendsModel.EventNoticeData.EventNotice noticeData = model.eventNoticeData.noticeList
                                            .FirstOrDefault(n => n.iMessageId == messageId);

        if (ctrl != null)
        {
            switch (ctrl.itemData.type)
            {
                case FriendsModel.EventNoticeData.EventType.ReceiveGift:
                case FriendsModel.EventNoticeData.EventType.ReceiveGiftWithNoReturn:
                    ctrl.ReceiveGiftEcho(data[1][0] as JArray);
                    break;
                case FriendsModel.EventNoticeData.EventType.GiftFromGM:
                    ctrl.ReceiveGMGiftEcho();
                    break;
            }
        }

        if (noticeData != null)
        {
            if (noticeData.type == FriendsModel.EventNoticeData.EventType.ReceiveGift)
            {
                if (data[1][0] != null)
                {
                    bool bReturngift = (bool)data[1][0][1];//返礼按钮状态

                    if (bReturngift)
                    {
                        noticeData.type = FriendsModel.EventNoticeData.EventType.ReturnGift;
                    }
                }
            }
            else if (noticeData.type == FriendsModel.EventNoticeData.EventType.GiftFromGM)
            {
                noticeData.iconType = FriendsModel.EventNoticeData.IconType.Role;
                noticeData.type = FriendsModel.EventNoticeData.EventType.None;
            }
            else if (noticeData.type == FriendsModel.EventNoticeData.EventType.ReceiveGiftWithNoReturn)
            {
                noticeData.iconType = FriendsModel.EventNoticeData.IconType.Item;
                noticeData.type = FriendsModel.EventNoticeData.EventType.None;
            }
        }

        NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f);
    }

    #region 好友设置内容
    /// <summary>
    /// 请求好友设置信息
    /// </summary>
    void GetFriendsSettingInfo()
    {
        if (model.friendsSettingData == null)
        {
            NetWork.Post(Modules.FriendSettingInfo,
                                            new JArray());
        }
    }

    /// <summary>
    /// 好友设置列表返回
    /// </summary>
    /// <param name="data"></param>
    public void GetFriendsSettingInfoEcho(JArray data)
    {
        UpdateFriendsSettingView(data);
        RefreshFriendsSettingView();
    }

    /// <summary>
    /// 列表修改返回
    /// </summary>
    /// <param name="da"></param>
    public void ChangeFriendSettingEcho(JArray da)
    {
        FriendsModel.FriendsSetting md = model.friendsSettingData;

        UISprite stateSprite = NGUIUtility.GetChildComponent<UISprite>(content4,
                                                    "StateSprite");

        UIButton autoButton = NGUIUtility.GetChildComponent<UIButton>(content4,
                                                    "AutoButton");

        md.argeeType = md.argeeTypeToChange;
        autoButton.isEnabled = true;

        switch (md.argeeType)
        {
            case FriendsModel.FriendsSetting.AgreeType.Refuse:
                break;

            case FriendsModel.FriendsSetting.AgreeType.NeedVerify:
                stateSprite.spriteName = "text_guanbi";
                autoButton.normalSprite = "huianniu";
                break;

            case FriendsModel.FriendsSetting.AgreeType.NoVerify:
                stateSprite.spriteName = "text_kaiqi";
                autoButton.normalSprite = "button_01";
                break;
        }
    }

    /// <summary>
    /// 更新Model数据
    /// </summary>
    /// <param name="data"></param>
    public void UpdateFriendsSettingView(JArray data)
    {
        model.friendsSettingData = new FriendsModel.FriendsSetting()
        {
            argeeType = (FriendsModel.FriendsSetting.AgreeType)(int)data[0]
        };
    }

    /// <summary>
    /// 刷新View
    /// </summary>
    public void RefreshFriendsSettingView()
    {
        CheckInitedState();

        FriendsModel.FriendsSetting md = model.friendsSettingData;

        UISprite stateSprite = NGUIUtility.GetChildComponent<UISprite>(content4,
                                                    "StateSprite");

        UIButton autoButton = NGUIUtility.GetChildComponent<UIButton>(content4,
                                                    "AutoButton");

        UIButton delButton = NGUIUtility.GetChildComponent<UIButton>(content4,
                                            "DelButton");

        EventDelegate.Set(autoButton.onClick, OnAutoButtonClick);
        EventDelegate.Set(delButton.onClick, OnDelFriendsClick);

        switch (md.argeeType)
        {
            case FriendsModel.FriendsSetting.AgreeType.Refuse:
                break;

            case FriendsModel.FriendsSetting.AgreeType.NeedVerify:
                stateSprite.spriteName = "text_guanbi";
                autoButton.normalSprite = "huianniu";
                break;

            case FriendsModel.FriendsSetting.AgreeType.NoVerify:
                stateSprite.spriteName = "text_kaiqi";
                autoButton.normalSprite = "button_01";
                break;
        }
    }

    /// <summary>
    /// 接受被添加自动请求
    /// </summary>
    void OnAutoButtonClick()
    {
        FriendsModel.FriendsSetting md = model.friendsSettingData;

        UIButton autoButton = NGUIUtility.GetChildComponent<UIButton>(content4,
                                                    "AutoButton");

        autoButton.isEnabled = false;
        switch (md.argeeType)
        {
            case FriendsModel.FriendsSetting.AgreeType.Refuse:
                break;

            case FriendsModel.FriendsSetting.AgreeType.NeedVerify:
                md.argeeTypeToChange = FriendsModel.FriendsSetting.AgreeType.NoVerify;
                break;

            case FriendsModel.FriendsSetting.AgreeType.NoVerify:
                md.argeeTypeToChange = FriendsModel.FriendsSetting.AgreeType.NeedVerify;
                break;
        }

        int iTemp = (int)md.argeeTypeToChange;

        NetWork.Post(Modules.ChangeFriendSetting,
                                        new JArray(iTemp), 1f);
    }

    /// <summary>
    /// 删除好友界面
    /// </summary>
    void OnDelFriendsClick()
    {
        Messenger.Broadcast(NotifyTypes.OpenDelFriendsWindow);
    }
    #endregion

    #region 好友面板创建

    /// <summary>
    /// 好友面板创建
    /// </summary>
    static public void Create(FriendsModel.Tabs firstTabToShow)
    {
        bool exist = CtrlBase<FriendsModel, FriendsCtrl>.ctrl != null &&
                     CtrlBase<FriendsModel, FriendsCtrl>.ctrl.gameObject.activeSelf;

        InstantiateView("Views/FriendsView/FriendsView",
                        (window) =>
                        {
                            FriendsCtrl ctrl = window.GetComponent<FriendsCtrl>();
                            NGUITools.BringForward(ctrl.gameObject);

                            if (!exist)
                            {
                                ctrl.SlideIn();
                            }

                            FriendsModel model = ctrl.model;
                            model.firstTabToShow = firstTabToShow;
                            ctrl.GetTabInfo(firstTabToShow);
                        });
    }

    /// <summary>
    /// Each tab maps to one request, whose echo fills and refreshes that tab's page. The AddFriend
    /// and Setting requests are skipped when their data is already cached.
    /// </summary>
    void GetTabInfo(FriendsModel.Tabs tab)
    {
        switch (tab)
        {
            //请求服务器数据
            case FriendsModel.Tabs.MyFriends:
                GetFriendsInfo();
                break;

            case FriendsModel.Tabs.AddFriend:
                GetAddFriendsInfo();
                break;

            case FriendsModel.Tabs.EventNotice:
                GetEventNoticeInfo();
                break;
            case FriendsModel.Tabs.Setting:
                GetFriendsSettingInfo();
                break;
        }
    }

    #endregion

    #region DestroyWindow

    /// <summary>
    /// The explicit interface members forward to the class's own DestoryWindow and Id.
    /// </summary>
    void ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }

    string ICtrlBase.Id
    {
        get { return Id; }
    }

    #endregion
}
}
