/*
 * Drives the mining screen: the static Show builds the view and fills the model from a nested
 * server JArray via UpdateData, and RefreshView then copies that model into labels, sprites and a
 * slider. RefreshView also starts two named Timer countdowns (event and reset) and an iTween value
 * tween that predicts pickaxe regeneration locally. Button clicks mostly just broadcast Messenger
 * notifications for other components to handle. RefreshView reads FunctionModel.instance, which
 * UpdateData(JArray) replaces, so the data must be loaded before the view is refreshed. OnDestroy
 * removes the named timers.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
namespace Game
{
    public class MiningCtrl : CtrlBase<MiningModel, MiningCtrl>, ICtrlBase
    {
        /// <summary>
        /// Fields are resolved by child name in InitLinks; two of them are found by a scene-wide
        /// GameObject.Find instead.
        /// </summary>
        private UISprite borderSprite;
        private UIButton dangQianWaJueButton;
        private UIButton fangDaShiYeButton;
        private UIButton gongFangButton;
        private UIButton chongZhiButton;
        private UILabel depthInfoLabel;
        private UILabel timeInfoLabel;
        private UILabel posInfoLabel;
        private UIButton floorButton;
        private UIWidgetContainer chuiZiContainer;
        private UIWidget fieldViewContainer;
        private UILabel boss1Label, boss2Label;
        private GameObject menuContainer;
        private GameObject hiddenMineButton;

        private UIButton smallViewButton;
        private UISlider timeSlider;
        private GameObject boss2Container;
        private Coroutine refreshCoroutine;
        private Coroutine eventTimerCoroutine;
        private UIButton menuButton;
        private UILabel hammerLevelLabel;
        private GameObject boss1Container;
        private UISprite boss1Sprite;
        private GameObject detonator;
        private GameObject gongFangLock;
        private UIButton HiddenMineButton;
        /// <summary>
        /// Start replaces this five-slot default.
        /// </summary>
        public UIButton[] toolButtons = new UIButton[5];

        public MiningCtrl()
            : base()
        {
        }

        void Start()
        {
            // The new array holds three elements, whatever these fields reference when Start runs;
            // gongFangButton is not included.
            toolButtons = new UIButton[]
            {
                dangQianWaJueButton,fangDaShiYeButton,chongZhiButton
            };
        }

        void Update()
        {

        }

        protected override void InitLinks()
        {
            dangQianWaJueButton = GetChildUIButton("DangQianWaJueButton");
            fangDaShiYeButton = GetChildUIButton("FangDaShiYeButton");
            gongFangButton = GetChildUIButton("GongFangButton");
            // The lock child is shown or hidden in RefreshView, under the same condition that
            // makes OnGongFangClick show a message instead of opening the panel.
            gongFangLock = NGUIUtility.GetChild(gongFangButton.gameObject, "Lock", false);
            chongZhiButton = GetChildUIButton("ChongZhiButton");

            menuButton = GetChildUIButton("MenuButton");
            floorButton = GetChildUIButton("FloorButton");
            detonator = GetChild("Detonator");


            posInfoLabel = GetChildUILabel("PosInfoLabel");
            timeInfoLabel = GetChildUILabel("TimeInfoLabel");
            depthInfoLabel = GetChildUILabel("DepthInfoLabel");

            chuiZiContainer = GetChildComponent<UIWidgetContainer>("ChuiZiContainer");
            borderSprite = GetChildComponent<UISprite>("BorderSprite");

            fieldViewContainer = GetChildComponent<UIWidget>("FieldViewContainer");
            // GameObject.Find searches the whole scene by name, not just this view, and finds only
            // active objects.
            menuContainer = GameObject.Find("ButtonsBg");
            // This GameObject is toggled by ChangUI, while the UIButton looked up below under the
            // same name receives clicks and notice updates.
            hiddenMineButton = GameObject.Find("HiddenMineButton");

            smallViewButton = GetChildUIButton("SmallViewButton");

            boss2Container = GetChild("Boss2Container");
            boss1Container = GetChild("Boss1Container");
            // boss1Sprite is the target of the blink and shake tweens and of the click handler set
            // in BlinkGoldMan.
            boss1Sprite = NGUIUtility.GetChildUISprite(boss1Container.gameObject, "Sprite");
            boss1Label = NGUIUtility.GetChildUILabel(boss1Container.gameObject, "Boss1Label");
            boss2Label = NGUIUtility.GetChildUILabel(boss2Container.gameObject, "Boss2Label");

            hammerLevelLabel = GetChildUILabel("HammerLevelLabel");
            HiddenMineButton = GetChildUIButton("HiddenMineButton");

            // Called with its defaults, this hides both notice sprites at link time.
            UpdateAllNotice();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The tick callbacks of these named timers write to this view's labels, so they are
            // removed together with the view.
            Timer.RemoveTimer("mineRefreshTimer");
            Timer.RemoveTimer("mineEventTimer");
        }
        protected override void InitEventListeners()
        {
            EventDelegate.Add(dangQianWaJueButton.onClick, onDangQianWaJueClick);
            EventDelegate.Add(fangDaShiYeButton.onClick, onBiggerView);
            EventDelegate.Add(smallViewButton.onClick, onSmallerView);
            EventDelegate.Add(chongZhiButton.onClick, OnReset);
            EventDelegate.Add(floorButton.onClick, OnGroundClick);
            EventDelegate.Add(gongFangButton.onClick, OnGongFangClick);

            // The detonator and hammer containers are not buttons themselves; their clickable
            // child is named "Button".
            EventDelegate.Add(NGUIUtility.GetChildUIButton(detonator, "Button").onClick, OnDetonatorClick);
            EventDelegate.Add(NGUIUtility.GetChildUIButton(chuiZiContainer.gameObject, "Button").onClick, OnChuiZiBuyClick);

            EventDelegate.Add(HiddenMineButton.onClick, OnHiddenMineClick);
        }

        private void OnHiddenMineClick()
        {
            Messenger.Broadcast(NotifyTypes.CallHiddenMineGamePanel);
        }

        private void OnChuiZiBuyClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenBuyStrengthWindow);
        }

        private void OnDetonatorClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenBuyDetonatorWindow);
        }

        private void OnGongFangClick()
        {
            FunctionModel.Function function = FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.GongFang);

            // A non-null function entry is treated as locked: a popup message is shown and the
            // workshop panel is not opened.
            if (function != null)
            {
                PopMessageCtrl.Show(Localization.Get("gongfang40"));
            }
            else
                Messenger.Broadcast(NotifyTypes.CallWorkshopPanel);
        }
        private void OnGroundClick()
        {
            Messenger.Broadcast(NotifyTypes.SceneManagerNotify, "Adventure");
        }

        private void OnReset()
        {
            // ResetMining is broadcast only from the confirm callback; null is passed for the
            // cancel action.
            ConfirmCtrl.Show(Localization.Get("tishi"), Localization.Get("zzcsh"), () =>
            {
                Messenger.Broadcast(NotifyTypes.ResetMining);
            }, null);
        }
        private void onBiggerView()
        {
            // Hides the menu and hidden-mine button, shows the map child, then passes -1 for both
            // map coordinates.
            ChangUI(true);
            Messenger.Broadcast<int, int>(NotifyTypes.ShowMapInMining, -1, -1);
        }

        public void ChangUI(bool flag)
        {
            menuContainer.SetActive(!flag);
            hiddenMineButton.SetActive(!flag);
            // Expects fieldViewContainer to have at least one child; that first child is shown
            // when flag is true and hidden when false.
            fieldViewContainer.transform.GetChild(0).gameObject.SetActive(flag);

        }

        private void onSmallerView()
        {
            ChangUI(false);
            Messenger.Broadcast(NotifyTypes.HideMapInMining);
        }
        private void onDangQianWaJueClick()
        {
            Messenger.Broadcast(NotifyTypes.BackToFocusInMining);
        }

        private void SlideAinmationCallBack(System.Object vals)
        {
            // Expects a Hashtable with a bool under "flag" and a GameObject under "go"; the object
            // is hidden only when flag is false.
            Hashtable hash = (Hashtable)vals;
            bool flag = (bool)hash["flag"];
            if (!flag)
            {
                GameObject obj = (GameObject)hash["go"];
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// Reads da[0] as [mine info array, evil statue entry, detonator count] and da[1][1] as the
        /// function list; mine info is read by index 0 through 8.
        /// </summary>
        public void UpdateData(JArray da)
        {
            JToken first = da[0];
            JArray funcAndNoticeResult = (JArray)da[1][1];
            // Replaces the shared FunctionModel.instance, which RefreshView and OnGongFangClick
            // read afterwards.
            FunctionModel.instance = new FunctionModel(funcAndNoticeResult);
            JToken mineRooninfo = first[0];
            JToken evilstatue = first[1];
            JToken detonatorCount = first[2];
            model.iPickaxeLevel = (int)mineRooninfo[0];
            model.iPickaxeNumber = (int)mineRooninfo[1];
            // The pickaxe count is mirrored into PlayerModel; later local increments in
            // OnTimeSliderUpdate do not update this copy.
            PlayerModel.instance.iPickaxeNumber = model.iPickaxeNumber;
            model.iMaxPickaxeNumber = (int)mineRooninfo[2];
            model.iMaxLineCount = (int)mineRooninfo[3];
            model.iResetTime = (int)mineRooninfo[4];
            model.iRemainAddpickaxeCountTime = (int)mineRooninfo[5];
            model.iAddPickaxeNeedTime = (int)mineRooninfo[6];

            model.iEvilStatueLevel = (int)mineRooninfo[7];
            model.iEvilStatueNumber = (int)mineRooninfo[8];
            model.iDetonatorCount = (int)detonatorCount;
            // A JSON null statue entry clears the event coordinates, and RefreshView then hides
            // boss2Container; otherwise it is read as [x, y, remaining seconds].
            if (evilstatue.Type != JTokenType.Null)
            {
                model.iEventX = (int)evilstatue[0];
                model.iEventY = (int)evilstatue[1];
                model.iEventRemainTime = (int)evilstatue[2];
            }
            else
            {
                model.iEventX = null;
                model.iEventY = null;
                model.iEventRemainTime = 0;
            }
        }

        /// <summary>
        /// Copies only position, depth and pickaxe fields; timers, statue, event and detonator
        /// values keep what UpdateData(JArray) set.
        /// </summary>
        public void UpdateData(MiningModel newModel)
        {
            model.iPoxX = newModel.iPoxX;
            model.iPoxY = newModel.iPoxY;
            model.iMaxPoxY = newModel.iMaxPoxY;
            model.iPickaxeNumber = newModel.iPickaxeNumber;
            model.iMaxPickaxeNumber = newModel.iMaxPickaxeNumber;
            model.iPickaxeLevel = newModel.iPickaxeLevel;
        }


        private void BlinkGoldMan()
        {
            // Existing tweens are killed first, so repeated calls restart the effect instead of
            // stacking it.
            boss1Sprite.transform.DOKill();
            DOTween.Kill("colorBlink");

            UIEventListener.Get(boss1Sprite.gameObject).onClick = OnGoldManClick;


            // Color loops forever between white and (150,150,150,255)/255, about (0.59, 0.59,
            // 0.59, 1), every 0.3 seconds; the "colorBlink" id lets StopBlinkGoldMan kill it.
            DOTween.To(() => { return new Color(1f, 1f, 1f, 1f); }, c => { boss1Sprite.color = c; }, new Color(150, 150, 150, 255) / 255, 0.3f).SetLoops(-1, LoopType.Yoyo).SetId("colorBlink");
            boss1Sprite.transform.DOShakePosition(0.3f, new Vector3(5f, 5f), 60, 180, false).SetLoops(-1, LoopType.Restart);
        }

        private void OnGoldManClick(GameObject go)
        {
            Messenger.Broadcast(NotifyTypes.LoopEventNodes);
        }

        /// <summary>
        /// Undoes BlinkGoldMan: clears the click handler, kills both tweens and restores white.
        /// </summary>
        private void StopBlinkGoldMan()
        {
            UIEventListener.Get(boss1Sprite.gameObject).onClick = null;
            boss1Sprite.transform.DOKill();
            DOTween.Kill("colorBlink");
            boss1Sprite.color = new Color(1f, 1f, 1f, 1f);
        }

        public void RefreshView()
        {
            boss1Label.text = string.Format("Lv:{0}\n[FF0000]x{1}", model.iEvilStatueLevel, model.iEvilStatueNumber);
            // Blinking starts only when the count becomes positive. Because && binds tighter than
            // ||, the inner test reads (previous != null && previous <= 0) || previous == null.
            // For example, previous null and current 3 starts the blink; previous 2 and current 3
            // does not.
            if (model.iEvilStatueNumber != null && model.iEvilStatueNumber > 0)
            {
                if (model.iPreviousEvilNumber != null && model.iPreviousEvilNumber <= 0 || model.iPreviousEvilNumber == null)
                    Invoke("BlinkGoldMan", 0.2f);
            }
            else
            {
                // Stops the blink only when the previous count was positive, so a count that stays
                // at zero makes no call.
                if (model.iPreviousEvilNumber != null && model.iPreviousEvilNumber > 0)
                    StopBlinkGoldMan();
            }
            hammerLevelLabel.text = model.iPickaxeLevel.ToString();
            // boss2Container is shown first and hidden again below when there is no event.
            boss2Container.gameObject.SetActive(true);
            var detonatorLabel = NGUIUtility.GetChildUILabel(detonator, "Label");
            detonatorLabel.text = model.iDetonatorCount.ToString();
            if (model.iEventX != null)
            {
                boss2Label.text = string.Format("X:{0}\nY:{1}\n[FF0000]{2}", model.iEventX, model.iEventY, Statics.GetTime(model.iEventRemainTime, ":"));
                // The old timer is removed first, so only one countdown runs under this name.
                Timer.RemoveTimer("mineEventTimer");
                // Each tick stores the remaining seconds in the model and redraws the label; on
                // completion the time is zeroed and the container is hidden.
                Timer.AddTimer("mineEventTimer", model.iEventRemainTime, (timer) =>
                {
                    model.iEventRemainTime = timer.Second;
                    boss2Label.text = string.Format("X:{0}\nY:{1}\n[FF0000]{2}", model.iEventX, model.iEventY, Statics.GetTime(model.iEventRemainTime, ":"));
                }, (timer) =>
                {
                    model.iEventRemainTime = 0;
                    if (boss2Container != null)
                        boss2Container.gameObject.SetActive(false);
                });
            }
            else
            {
                if (boss2Container != null)
                    boss2Container.gameObject.SetActive(false);
            }
            // 10000 is subtracted for display; for example, iPoxX 10005 shows as "X:5".
            posInfoLabel.text = "X:" + (model.iPoxX - 10000) + "      Y:" + model.iPoxY;
            depthInfoLabel.text = model.iMaxPoxY.ToString();
            // The reset timer is always removed; a new one starts only when iResetTime is
            // positive, so a zero time leaves the label static.
            Timer.RemoveTimer("mineRefreshTimer");
            timeInfoLabel.text = Statics.GetTime(model.iResetTime, ":");
            if (model.iResetTime > 0)
            {
                Timer.AddTimer("mineRefreshTimer", model.iResetTime, (timer) =>
                {
                    model.iResetTime = timer.Second;
                    // Ticks rewrite the label only while time remains; completion sets the model
                    // to 0 without redrawing.
                    if (model.iResetTime > 0)
                        timeInfoLabel.text = Statics.GetTime(model.iResetTime, ":");

                }, (timer) =>
                {
                    model.iResetTime = 0;
                });
            }
            RefreshTimerThumb();
            timeSlider = NGUIUtility.GetChildComponent<UISlider>(chuiZiContainer.gameObject, "ChuZiSlider");
            // The cast to float avoids integer division. For example, need 600 and remaining 150
            // gives 450/600 = 0.75.
            timeSlider.value = (float)(model.iAddPickaxeNeedTime - model.iRemainAddpickaxeCountTime) / model.iAddPickaxeNeedTime;
            // Below the maximum the tween resumes from the current fraction; at the maximum it is
            // stopped and the bar is shown full.
            if (model.iPickaxeNumber < model.iMaxPickaxeNumber)
            {
                StartSliderTimer();
            }
            else
            {
                iTween.StopByName(gameObject, "TimerSliderTween");
                timeSlider.value = 1;
            }

            // The lock is set only when its state differs; this is the same non-null condition
            // used by OnGongFangClick.
            if (FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.GongFang) != null)
            {
                if (!gongFangLock.activeSelf)
                    gongFangLock.SetActive(true);
            }
            else
            {
                if (gongFangLock.activeSelf)
                    gongFangLock.SetActive(false);
            }
        }

        private void RefreshTimerThumb()
        {
            UILabel timerThumb = NGUIUtility.GetChildUILabel(chuiZiContainer.gameObject, "Thumb");
            // Shows current and maximum as "3/10" style text.
            timerThumb.text = model.iPickaxeNumber + "/" + model.iMaxPickaxeNumber;
        }

        private void StartSliderTimer()
        {
            // Stops any running tween of the same name so restarts do not overlap.
            iTween.StopByName(gameObject, "TimerSliderTween");
            int from = model.iAddPickaxeNeedTime - model.iRemainAddpickaxeCountTime;
            // Tweens elapsed seconds up to the full need time over the remaining seconds; for
            // example, need 600 and remaining 150 tweens from 450 to 600 over 150 seconds.
            // "onupdate" names OnTimeSliderUpdate, which iTween calls by name on this object.
            Hashtable tweenArgs = iTween.Hash("name", "TimerSliderTween", "from", from, "to", model.iAddPickaxeNeedTime, "time", model.iRemainAddpickaxeCountTime, "onupdate", "OnTimeSliderUpdate");
            iTween.ValueTo(gameObject, tweenArgs);
        }
        private void OnTimeSliderUpdate(float time)
        {
            // Converts tweened seconds to a 0..1 fill; reaching 1 counts as one pickaxe
            // regenerated.
            timeSlider.value = time / model.iAddPickaxeNeedTime;
            if (timeSlider.value >= 1)
            {
                // Setting remaining to the full need time makes the next StartSliderTimer tween
                // from 0 to need over need seconds, which is one full cycle.
                model.iRemainAddpickaxeCountTime = model.iAddPickaxeNeedTime;
                // Increments the model locally without new server data; the thumb label is redrawn
                // to match.
                model.iPickaxeNumber++;
                RefreshTimerThumb();
                if (model.iPickaxeNumber < model.iMaxPickaxeNumber)
                {
                    StartSliderTimer();
                }
                else
                {
                    iTween.StopByName(gameObject, "TimerSliderTween");
                }
            }
        }

        public override void HideWindow()
        {
            base.HideWindow();
            Messenger.Broadcast(NotifyTypes.HideMiningWorld);
        }

        public override void ShowWindow()
        {
            // The world show and hide notifications are broadcast after the base window handling.
            base.ShowWindow();
            Messenger.Broadcast(NotifyTypes.ShowMiningWorld);
        }


        public static void Show(JArray data)
        {

            // Only UpdateData runs on creation; RefreshView is not called from this action.
            Action<GameObject> initAction = (window) =>
            {
                MiningCtrl ctrl = window.GetComponent<MiningCtrl>();
                ctrl.UpdateData(data);
            };
            InstantiateView("Views/MiningView/MiningView", initAction);
        }

        void OnEnable()
        {
            // Posts to the heartbeat module with an empty payload every time this component is
            // enabled.
            NetWork.Post(Modules.HeartBeatModule, new JArray(), 1.0f);
        }

        internal void UpdateAllNotice(bool gongFangP = false, bool hiddenMineP = false)
        {
            // Each notice sprite is set directly from its flag, so omitting an argument hides that
            // sprite.
            NGUIUtility.GetChild(gongFangButton.gameObject, "NoticeSprite", false).SetActive(gongFangP);
            NGUIUtility.GetChild(HiddenMineButton.gameObject, "NoticeSprite", false).SetActive(hiddenMineP);
        }
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }
    }
}
