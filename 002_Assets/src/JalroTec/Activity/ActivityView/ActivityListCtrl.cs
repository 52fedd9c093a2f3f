/*
 * Runs the activity list window, a scrolling grid of buttons that each broadcast a Messenger
 * notification to open another window. Show loads the view prefab and, once it exists, calls
 * UpdateData and then RefreshView. UpdateData stores the server's visibility flags in the model,
 * and RefreshView reads them, so that order is required. RefreshView also shows or hides buttons
 * by channel and review state, lays the grid out one frame later, and slides the window in while
 * hiding the windows behind it. UpdateAllNotice separately toggles the tip sprites from a second
 * flag array, and SlideOut restores the hidden windows before closing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Game;
using Newtonsoft.Json.Linq;
using Object = UnityEngine.Object;

namespace Game
{
    public class ActivityListCtrl : CtrlBase<ActivityListModel, ActivityListCtrl>, ICtrlBase
    {
        UIGrid grid;
        UIButton backButton;
        UIButton signInButton;
        UIButton rechargePrizeButton;
        UIButton monthVIPButton;
        UIButton GiftCodeButton;
        UIButton BorardButton;
        /// <summary>
        /// Each tip object is the child named TipSprite of its button; UpdateAllNotice switches
        /// them on and off.
        /// </summary>
        GameObject SignInTipButton;
        GameObject RechargeTipButton;
        GameObject MonthTipButton;
        UIScrollView scrollView;
        UIButton aChargePrizeButton;
        GameObject aChargePrizeTipButton;
        UIButton dChargePrizeButton;
        UIButton cChargePrizeButton;
        UIButton ShareButton;
        UIButton InvitationButton;
        GameObject aSharePrizeTipButton;
        UIButton ContinueReChargeButton;
        UIButton TenChanceButton;

        //彩密按钮
        UIButton CaiMiButton;
        GameObject CaiMiButtonTip;

        //历程碑按钮
        UIButton LiChengBeiButton;
        GameObject LiChengBeiButtonTip;

        protected override void InitLinks()
        {
            // The grid is fetched first because most buttons below are searched inside the grid's
            // GameObject rather than the window root.
            grid = GetChildComponent<UIGrid>("Grid");
            backButton = GetChildComponent<UIButton>("BackButton");
            scrollView = GetChildComponent<UIScrollView>("Scroll View");
            GiftCodeButton = GetChildComponent<UIButton>("GiftCodeButton");
            BorardButton = GetChildComponent<UIButton>("BoardButton");
            ShareButton = GetChildComponent<UIButton>("ShareButton");

            signInButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "SignInButton");
            SignInTipButton = NGUIUtility.GetChild(signInButton.gameObject, "TipSprite");

            rechargePrizeButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "RechargePrizeButton");
            RechargeTipButton = NGUIUtility.GetChild(rechargePrizeButton.gameObject, "TipSprite");

            monthVIPButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "MonthVIPButton");
            MonthTipButton = NGUIUtility.GetChild(monthVIPButton.gameObject, "TipSprite");

            aChargePrizeButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "AChargePrizeButton");
            aChargePrizeTipButton = NGUIUtility.GetChild(aChargePrizeButton.gameObject, "TipSprite");

            dChargePrizeButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "DChargePrizeButton");

            cChargePrizeButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "CChargePrizeButton");

            ContinueReChargeButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "ContinueReCharge");

            TenChanceButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "TenChance");

            // The invitation button is not searched under the grid, unlike the buttons around it.
            InvitationButton = GetChildUIButton("InvitationButton");
            aSharePrizeTipButton = NGUIUtility.GetChild(InvitationButton.gameObject, "TipSprite");

            CaiMiButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "CaiMiButton");
            CaiMiButtonTip = NGUIUtility.GetChild(CaiMiButton.gameObject, "TipSprite");

            LiChengBeiButton = NGUIUtility.GetChildComponent<UIButton>(grid.gameObject, "LiChengBeiButton");
            LiChengBeiButtonTip = NGUIUtility.GetChild(LiChengBeiButton.gameObject, "TipSprite");
        }

        public void UpdateData(JArray data)
        {
            // data[0] is always read, so the array needs at least one element. The other two flags
            // are read only when Count is above 2; for example, [true, false] sets just
            // showShiLianBtn and leaves the other two at their earlier model values.
            model.showShiLianBtn = (bool)data[0];
            if (data.Count > 2)
            {
                model.showAnswerQuestionBtn = (bool) data[1];//彩密按钮是否显示
                model.showAdventureInmilestoneBtn = (bool) data[2];//历程碑按钮是否显示
            }
        }

        void OnEnable()
        {
            // Each time the window becomes active, it posts an empty heartbeat request.
            NetWork.Post(Modules.HeartBeatModule,new JArray());
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            // Children named exactly Sprite under these three buttons are switched off on every
            // refresh; other children, including TipSprite, are left as they are.
            UIButton[] noCanClickBtn = { rechargePrizeButton, monthVIPButton, signInButton };

            foreach (var weatherButton in noCanClickBtn)
            {
                foreach (Transform oneChild in weatherButton.transform)
                {
                    if (oneChild.name != "Sprite")
                    {
                        continue;
                    }
                    oneChild.gameObject.SetActive(false);
                }
            }

            // The button's parent is toggled rather than the button, so the whole grid cell is
            // hidden along with it.
            CaiMiButton.transform.parent.gameObject.SetActive(model.showAnswerQuestionBtn);
            LiChengBeiButton.transform.parent.gameObject.SetActive(model.showAdventureInmilestoneBtn);
            TenChanceButton.transform.parent.gameObject.SetActive(model.showShiLianBtn);
            InvitationButton.gameObject.SetActive(!PlayerModel.instance.isReview);

            ConfigMapping.ChannnelTye type = Singleton<ConfigMapping>.It.currentChannnelType;
            // Only Android and iOS channels can show the gift code, month VIP and share buttons,
            // each hidden while isReview is set. On other channels share is forced off, and the
            // other two keep whatever state they already had.
            if (type == ConfigMapping.ChannnelTye.Android || type == ConfigMapping.ChannnelTye.IOS)
            {
                GiftCodeButton.gameObject.SetActive(!PlayerModel.instance.isReview);
                monthVIPButton.transform.parent.gameObject.SetActive(!PlayerModel.instance.isReview);
                ShareButton.gameObject.SetActive(!PlayerModel.instance.isReview);
            }
            else
            {
                ShareButton.gameObject.SetActive(false);
            }

            // Layout is deferred through RefreshLater so the grid sees the SetActive changes made
            // above.
            StartCoroutine(RefreshLater());
            SlideIn();
        }

        IEnumerator RefreshLater()
        {
            // Waiting one frame lets the activation changes take effect before Reposition computes
            // positions; ResetPosition then moves the scroll view back to its start.
            yield return null;
            grid.Reposition();
            scrollView.ResetPosition();
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public void SlideOut()
        {
            // Windows hidden by SlideIn are shown again before the slide starts, and Close runs
            // only once the downward slide has finished.
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => Close());
        }

        void OnSignInClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenSignInWindow);
        }

        void OnRechargePrizeClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenRechargePrizeWindow);
        }

        void OnMonthVIPClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenMonthVIPWindow);
        }

        void OnRechargeDiamondClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenDiamondRechargeWindow);
        }

        void OnRechargeConsumeClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenConsumeDiamondWindow);
        }

        void OnContinueRechargeClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenContinueRechargeWindow);
        }

        protected override void InitEventListeners()
        {
            // Each button gets one handler here, added to NGUI's onClick list; every field must
            // already be set by InitLinks.
            EventDelegate.Add(backButton.onClick, SlideOut);
            EventDelegate.Add(signInButton.onClick, OnSignInClick);
            EventDelegate.Add(rechargePrizeButton.onClick, OnRechargePrizeClick);
            EventDelegate.Add(monthVIPButton.onClick, OnMonthVIPClick);
            EventDelegate.Add(GiftCodeButton.onClick, OnGiftCodeClick);
            EventDelegate.Add(ShareButton.onClick, OnShareClick);
            EventDelegate.Add(BorardButton.onClick, OnBoardButtonClick);
            EventDelegate.Add(aChargePrizeButton.onClick, OnAChargePrizeClick);
            EventDelegate.Add(dChargePrizeButton.onClick, OnRechargeDiamondClick);
            EventDelegate.Add(cChargePrizeButton.onClick, OnRechargeConsumeClick);
            EventDelegate.Add(InvitationButton.onClick, OnInviteFriendClick);
            EventDelegate.Add(ContinueReChargeButton.onClick, OnContinueRechargeClick);
            EventDelegate.Add(TenChanceButton.onClick, OnTenChanceClick);

            //彩密
            EventDelegate.Add(CaiMiButton.onClick, OnCaiMiClick);
            //历程碑
            EventDelegate.Add(LiChengBeiButton.onClick, OnLiChengBeiClick);
        }

        void OnTenChanceClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenTenChanceActivityWindow);
        }

        void OnAChargePrizeClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenAChargePrizeWindow);
        }

        void OnBoardButtonClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenInnerBoardWindow, true);
        }

        void OnGiftCodeClick()
        {   
            // The prompt's OK callback sends the typed string as the single element of a JArray to
            // GetActiveCodePrize.
            Messenger.Broadcast(NotifyTypes.OpenPromptWindow, new PromptModel
            {
                sTitle = Localization.Get("lipinma"),
                sMsg = Localization.Get("lpmjl"),
                sPlaceHolder = Localization.Get("srlpm"),
                dOkCallback = inputStr => NetWork.Post(Modules.GetActiveCodePrize, new JArray(inputStr))
            });
        }

        void OnShareClick()
        {
            Messenger.Broadcast(NotifyTypes.StartShareToWeiXin);
        }

        void OnInviteFriendClick()
        {
            Messenger.Broadcast(NotifyTypes.CallInvitationListPanel);
        }

        void OnCaiMiClick()
        {
            Messenger.Broadcast(NotifyTypes.CallAnswerQuestionWindow);
        }

        void OnLiChengBeiClick()
        {
            Messenger.Broadcast(NotifyTypes.CallAdventureInmilestonePanel);
        }

        void SlideIn()
        {
            // Hiding the windows underneath waits for the upward slide to finish, so they stay
            // visible during the animation.
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }

        public static void Show(JArray data)
        {
            // The view loads through a callback, so data is captured in the closure and applied
            // only once the window and its controller exist.
            System.Action<GameObject> onLoaded = delegate(GameObject window)
            {
                ActivityListCtrl ctrl = window.GetComponent<ActivityListCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };

            InstantiateView("Views/ActivityView/ActivityListView", onLoaded);
        }

        internal void UpdateAllNotice(JArray data,bool shareGiftFlag)
        {
            // data must hold at least five flags in this order: sign-in, recharge, month VIP,
            // AChargePrize, and the LiChengBei flag at index 4.
            bool signInFlag = (bool) data[0];
            bool rechargeFlag = (bool)data[1];
            bool monthVIPFlag = (bool)data[2];
            bool aChargePrizeFlag = (bool)data[3];

            // The CaiMi tip reads no flag from data, so this call always switches it off.
            bool caimiFlag = false;
            bool lichengbeiFlag = (bool)data[4];

            // Each tip is set only when its wanted state differs from activeSelf, which skips
            // redundant SetActive calls.
            if (signInFlag != SignInTipButton.activeSelf)
            {
                SignInTipButton.SetActive(signInFlag);
            }

            if (rechargeFlag != RechargeTipButton.activeSelf)
            {
                RechargeTipButton.SetActive(rechargeFlag);
            }

            if (monthVIPFlag != MonthTipButton.activeSelf)
            {
                MonthTipButton.SetActive(monthVIPFlag);
            }

            if (aChargePrizeFlag != aChargePrizeTipButton.activeSelf)
            {
                aChargePrizeTipButton.SetActive(aChargePrizeFlag);
            }

            if (caimiFlag != CaiMiButtonTip.activeSelf)
            {
                CaiMiButtonTip.SetActive(caimiFlag);
            }

            if (lichengbeiFlag != LiChengBeiButtonTip.activeSelf)
            {
                LiChengBeiButtonTip.SetActive(lichengbeiFlag);
            }

            ConfigMapping.ChannnelTye type = Singleton<ConfigMapping>.It.currentChannnelType;
            if (type == ConfigMapping.ChannnelTye.Android || type == ConfigMapping.ChannnelTye.IOS)
            {
                // Outside Android and iOS, the share tip keeps its current state whatever
                // shareGiftFlag says.
                if (shareGiftFlag != aSharePrizeTipButton.activeSelf)
                {
                    aSharePrizeTipButton.SetActive(shareGiftFlag);
                }
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            // The explicit ICtrlBase members forward to the inherited DestoryWindow and Id.
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
