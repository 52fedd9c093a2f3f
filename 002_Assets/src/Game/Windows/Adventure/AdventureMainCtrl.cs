/*
 * Runs the adventure main screen. It keeps server data for the current map point: its three
 * events, the box count, the exp and gold figures and a paged list of copies, and draws them into
 * NGUI widgets. Show loads or reuses the view, then UpdateData stores the arrays and RefreshView
 * draws them, so UpdateData must run first. A once-per-second timer started by RefreshView
 * advances the event bar, box bar and food locally between server updates. Update scrolls a
 * blocking-state banner and pulses the food button. Every button click goes to OnClick, which
 * dispatches on the GameObject name and broadcasts Messenger notifications to fetch data or open
 * other windows.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    class AdventureMainCtrl : CtrlBase<AdventureModel, AdventureMainCtrl>, ICtrlBase
    {
        /// <summary>
        /// Two page containers, each holding three cloned item views. The list order always matches
        /// their left-to-right positions: RefreshCopyItem swaps the entries before a slide so that
        /// copies[0] is the left one and copies[1] the right one.
        /// </summary>
        private List<GameObject> copies;
        private UIButton leftBtn;
        private UIButton rightBtn;
        private UIPanel listPanel;

        private List<UIButton> eventBtns;
        private UILabel expLabel;
        private UILabel goldLabel;
        private UISlider eventProBar;
        private UILabel eventProBarLabel;
        private UILabel boxNumLabel;
        private UISlider boxNumProBar;
        private UIButton receiveBoxBtn;

        private UIButton wakuangBtn;
        private UIButton jingjiBtn;
        private UIButton zhaomuBtn;
        private UIButton duiwubianjiBtn;
        private UIButton beibaoBtn;
        private UIButton haoyouBtn;
        private UIButton jingcaihuodongBtn;
        private UIButton caidanBtn;
        private UIButton familyBtn;

        private UILabel pageLabel;

        private UIButton foodBtn;
        private UISlider foodProBar;

        private GameObject startFlushBg;
        private GameObject startFlushMark1;
        private GameObject startFlushMark2;

        private CatButton catButton;

        private UILabel wakuangNoticeLabel;
        private UISprite duiwubianjiNoticeSprite;
        private UISprite haoyouNoticeSprite;
        private UISprite jingcaihuodongNoticeSprite;

        private GameObject doubleExp;
        private GameObject doubleGold;

        private GameObject kongfu;
        private GameObject renshu;
        private GameObject zhanli;

        private GameObject statePanel;
        private GameObject stateObj;
        private Vector3 stateStartV;
        private Vector3 stateEndV;
        /// <summary>
        /// Distance in local units the state banner moves left on each frame in Update.
        /// </summary>
        private float stateSpeed = 1f;
        /// <summary>
        /// Either "left", "right" or empty. The arrow clicks set it before requesting a page, and
        /// RefreshCopyItem reads it and then clears it. Empty means the current page is redrawn in
        /// place without sliding.
        /// </summary>
        private string scrollDirecion;
        private float scrollDate;
        /// <summary>
        /// Duration in seconds of each page-slide tween.
        /// </summary>
        private float scrollTimeout = 0.50f;

        private int worldMapId;
        private int areaId;
        private int pointId;

        private int pageSize;
        private int pageIndex;
        private int pageCount;

        /// <summary>
        /// Number of event slots whose state is nonzero. eventMax is always 3.
        /// </summary>
        private short eventCur;
        private short eventMax;
        /// <summary>
        /// Event bar progress in timer ticks (one per second). UpdateData derives the current value
        /// as the total minus the remaining amount sent by the server.
        /// </summary>
        private float eventBarCur;
        private float eventBarMax;

        /// <summary>
        /// One state per event button. 0 greys and disables the button, 1 enables it, and 2
        /// disables it and shows its "gou" child. Any other value is drawn like 0.
        /// </summary>
        private short[] eventStates;

        /// <summary>
        /// Server ids of the three events, sent back when an event button is clicked.
        /// </summary>
        private int[] eventIds;

        /// <summary>
        /// Box count and box progress bar. They follow the same total-minus-remaining rule and the
        /// same per-second advance as the event fields.
        /// </summary>
        private short boxCur;
        private short boxMax;
        private float boxBarCur;
        private float boxBarMax;

        private int exp;
        private int gold;

        private int needPower;
        private int maxHeroCount;

        /// <summary>
        /// Current page of copy entries. Each entry is an array read by index: 0 id, 1 name, 2
        /// icon, 3 required power, 4 member count, 6 flag, 7 star list, 8 unlock flag.
        /// </summary>
        private JArray copiesListData;

        /// <summary>
        /// Local copy of the player's food. timerHandler counts it down once per second, and
        /// ResourceChanged resets it from PlayerModel.
        /// </summary>
        private long foodNum;
        private long foodMax;

        private int wakuangNum;
        private bool duiwubianjiNotice;
        private bool haoyouNotice;
        private bool jingcaihuodongNotice;

        private bool zhaomuNotice;
        /// <summary>
        /// Uses the same scheme as moneyTrees: -1 hides the button, 0 shows it still and 1 shows it
        /// animated.
        /// </summary>
        private int newPlayerPrizeNotice;
        private UISprite zhaomuNoticeSprite;

        private bool newMail;

        /// <summary>
        /// Maps a feature key (51, 54 or 59) to a message. When a key is present, clicking that
        /// feature's button shows the message instead of opening the feature.
        /// </summary>
        private Dictionary<int, string> toolDesc;

        private bool shareGiftFlag;

        /// <summary>
        /// True while the food bar is empty. Update then pulses the food button colour between
        /// LowFoodColor and HighFoodColor.
        /// </summary>
        private bool foodAniamting;

        /// <summary>
        /// 125/255 in each colour channel, about 0.49, is a mid grey with full alpha.
        /// </summary>
        private Color LowFoodColor = new Color(125,125,125,255) / 255f;
        private Color HighFoodColor = new Color(1,1,1,1);

        /// <summary>
        /// The colour the food button is currently fading toward. Update flips it between the low
        /// and high colours.
        /// </summary>
        private Color TargetFoodColor = new Color(125, 125, 125, 255) / 255f;

		private MoneyTreeButton moneyTreeButton;

		/// <summary>
		/// -1 hides the money tree button, 0 shows it still and 1 shows it animated.
		/// </summary>
		private int moneyTrees;

        public AdventureMainCtrl()
        {

        }

        /// <summary>
        /// Finds the widgets by name and builds the copy list. Each container gets three item views
        /// at x = -156, 4 and 164, spaced 160 apart. The containers start at x = 0 and 510.
        /// </summary>
        protected override void InitLinks()
        {
            copies = new List<GameObject>();
            copies.Add(GameObject.Find("copies0"));
            copies.Add(GameObject.Find("copies1"));

            float x = 0;
            foreach(GameObject copy in copies)
            {
                copy.transform.localPosition = new Vector3(x, 0f, 0f);
                x += 510f;

                float prefabx = -156;
                for(int i = 0; i < 3; i++)
                {
                    GameObject go = Statics.GetPrefabClone("Views/AdventureView/AdventureCopyItemView");
                    // OnClick splits this name on '_' and uses the suffix to index copiesListData.
                    // Both containers therefore use the same child names 0 to 2.
                    go.name = "AdventureCopyItemView_"+i;
                    go.transform.parent = copy.transform;
                    go.transform.localPosition = new Vector3(prefabx, 0f, 0f);
                    prefabx += 160;
                }
            }
            copies[1].transform.localPosition = new Vector3(510f, 0f, 0f);

            leftBtn = GetChildUIButton("leftBtn");
            rightBtn = GetChildUIButton("rightBtn");
            listPanel = GetChildUIPanel("listPanel");

            GameObject bottomMenu = GetChild("frame/bottomMenu");
            GameObject topMenu = GetChild("frame/topMenu");
            GameObject infoMenu = GetChild("frame/infoMenu");


            doubleExp = NGUIUtility.GetChild(infoMenu, "ExpDouble", false);
            doubleGold = NGUIUtility.GetChild(infoMenu, "GoldDouble", false);

            eventBtns = new List<UIButton>();
            eventBtns.Add(NGUIUtility.GetChildUIButton(topMenu, "eventBtn0"));
            eventBtns.Add(NGUIUtility.GetChildUIButton(topMenu, "eventBtn1"));
            eventBtns.Add(NGUIUtility.GetChildUIButton(topMenu, "eventBtn2"));
            expLabel = GetChildUILabel("expLabel");
            goldLabel = GetChildUILabel("goldLabel");
            eventProBar = GetChildUISlider("eventProBar");
            eventProBarLabel = GetChildUILabel("eventProBarLabel");
            boxNumLabel = GetChildUILabel("boxNumLabel");
            boxNumProBar = GetChildUISlider("boxNumProBar");
            receiveBoxBtn = GetChildUIButton("receiveBoxBtn");

            wakuangBtn = NGUIUtility.GetChildUIButton(bottomMenu, "wakuangBtn");
            jingjiBtn = NGUIUtility.GetChildUIButton(bottomMenu, "jingjiBtn");
            zhaomuBtn = NGUIUtility.GetChildUIButton(bottomMenu, "zhaomuBtn");
            duiwubianjiBtn = NGUIUtility.GetChildUIButton(bottomMenu, "duiwubianjiBtn");
            haoyouBtn = NGUIUtility.GetChildUIButton(bottomMenu, "haoyouBtn");
            jingcaihuodongBtn = NGUIUtility.GetChildUIButton(bottomMenu, "jingcaihuodongBtn");
            caidanBtn = NGUIUtility.GetChildUIButton(bottomMenu, "caidanBtn");
            familyBtn = NGUIUtility.GetChildUIButton(bottomMenu, "familyBtn");

            pageLabel = GetChildUILabel("pageLabel");

            foodBtn = NGUIUtility.GetChildUIButton(infoMenu, "foodBtn");
            foodProBar = NGUIUtility.GetChildComponent<UISlider>(infoMenu, "foodProBar");
            beibaoBtn = NGUIUtility.GetChildUIButton(infoMenu, "beibaoBtn");

            startFlushBg = GameObject.Find("startFlushBg");
            startFlushMark1 = GameObject.Find("startFlushMark1");
            startFlushMark2 = GameObject.Find("startFlushMark2");

            wakuangNoticeLabel = GetChildUILabel("wakuangNoticeLabel");
            duiwubianjiNoticeSprite = GetChildUISprite("duiwubianjiNoticeSprite");
            // The notice sprites stay hidden until RefreshNotice applies real flags.
            duiwubianjiNoticeSprite.gameObject.SetActive(false);
            haoyouNoticeSprite = GetChildUISprite("haoyouNoticeSprite");
            haoyouNoticeSprite.gameObject.SetActive(false);
            jingcaihuodongNoticeSprite = GetChildUISprite("jingcaihuodongNoticeSprite");
            jingcaihuodongNoticeSprite.gameObject.SetActive(false);
            zhaomuNoticeSprite = GetChildUISprite("zhaomuNoticeSprite");
            zhaomuNoticeSprite.gameObject.SetActive(false);

            catButton = NGUIUtility.GetChildComponent<CatButton>(topMenu, "CatButton");
            // The cat and money tree buttons stay hidden until RefreshNotice decides, from the
            // -1/0/1 values, whether to show them.
            catButton.Hide();
            moneyTreeButton = NGUIUtility.GetChildComponent<MoneyTreeButton>(topMenu, "MoneyTreeButton");
            moneyTreeButton.Hide();

            kongfu = GameObject.Find("kongfu");
            renshu = GameObject.Find("renshu");
            zhanli = GameObject.Find("zhanli");
            statePanel = GameObject.Find("statePanel");
            // The banner panel starts hidden. setState shows it only when a blocking condition is
            // chosen.
            statePanel.SetActive(false);
            // The banner scrolls left from x = 300 and jumps back when it reaches -650.
            stateStartV = new Vector3(300f, 0f, 0f);
            stateEndV = new Vector3(-650f, 0f, 0f);

            scrollDirecion = "left";

            // Three fixed slots for the three event buttons. UpdateData writes into them by
            // position.
            eventStates = new short[3];
            eventIds = new int[3];
            eventStates[0] = 0;
            eventStates[1] = 0;
            eventStates[2] = 0;

            toolDesc = new Dictionary<int, string>();
        }

        /// <summary>
        /// Every button, including each item view inside both containers, shares the one OnClick
        /// handler, which dispatches on GameObject.name. The two Messenger listeners added here are
        /// removed again in OnDestroy.
        /// </summary>
        protected override void InitEventListeners()
        {
            UIEventListener.Get(leftBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(rightBtn.gameObject).onClick += OnClick;

            foreach(UIButton btn in eventBtns)
            {
                UIEventListener.Get(btn.gameObject).onClick += OnClick;
            }
            UIEventListener.Get(receiveBoxBtn.gameObject).onClick += OnClick;

            UIEventListener.Get(wakuangBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(jingjiBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(zhaomuBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(duiwubianjiBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(beibaoBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(haoyouBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(jingcaihuodongBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(caidanBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(familyBtn.gameObject).onClick += OnClick;

            foreach(GameObject copy in copies)
            {
                foreach(Transform copyitem in copy.transform)
                {
                    UIEventListener.Get(copyitem.gameObject).onClick += OnClick;
                }
            }

            UIEventListener.Get(foodBtn.gameObject).onClick += OnClick;

            // Lets a double-production broadcast update the x1.5, x2 and x2.5 badges while the
            // window is open.
            Messenger.AddListener<float, float>(NotifyTypes.DoubeProduceOn, OnDoubleSpriteShow);
            Messenger.AddListener(NotifyTypes.DoubeProduceOff, OnDoubleSpriteHide);
        }

        /// <summary>
        /// Handles every click by name. Requests go out as Messenger broadcasts carrying JArray
        /// payloads of map, area and point ids. Buttons with no matching case and no item-view name
        /// do nothing.
        /// </summary>
        public void OnClick(GameObject e)
        {
            // Drops clicks from disabled buttons, such as the page arrows that RefreshCopyItem
            // turns off at the first or last page.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "leftBtn":
                    // The left arrow asks for the previous page, so the content slides right. When
                    // ShowPage later applies that page, RefreshCopyItem reads this direction.
                    scrollDirecion = "right";
                    Messenger.Broadcast(NotifyTypes.CallAreaHangUpCopyData, new JArray(worldMapId, areaId, pageSize, pageIndex - 1));
                    break;
                case "rightBtn":
                    scrollDirecion = "left";
                    Messenger.Broadcast(NotifyTypes.CallAreaHangUpCopyData, new JArray(worldMapId, areaId, pageSize, pageIndex + 1));
                    break;
                case "eventBtn0":
                    // The event buttons send their slot's id from eventIds together with the
                    // current map, area and point.
                    Messenger.Broadcast(NotifyTypes.CallCopyEventData, new JArray { worldMapId, areaId, pointId, eventIds[0] });
                    break;
                case "eventBtn1":
                    Messenger.Broadcast(NotifyTypes.CallCopyEventData, new JArray { worldMapId, areaId, pointId, eventIds[1] });
                    break;
                case "eventBtn2":
                    Messenger.Broadcast(NotifyTypes.CallCopyEventData, new JArray { worldMapId, areaId, pointId, eventIds[2] });
                    break;
                case "addBoxBtn":
                    ConfirmCtrl.Show("提示", string.Format(Localization.Get("tjxz"), 1, 1), () => { }, null);
                    break;
                case "receiveBoxBtn":
                    Messenger.Broadcast(NotifyTypes.PickUpAdventureBoxes, new JArray { worldMapId, areaId, pointId });
                    break;

                case "wakuangBtn":
                    // Greyed features stay clickable. MakeBtnsDisable only recolours them, so this
                    // check shows the stored message instead of opening the feature.
                    if (toolDesc.ContainsKey(51))
                    {
                        AlertCtrl.Show(toolDesc[51], null, string.Empty);
                    }
                    else
                    {
                        Messenger.Broadcast<string>(NotifyTypes.SceneManagerNotify, "MiningMesh");
                    }
                    break;
                case "jingjiBtn":
                    if (toolDesc.ContainsKey(54))
                    {
                        AlertCtrl.Show(toolDesc[54], null, string.Empty);
                    }
                    else
                    {
                        Messenger.Broadcast(NotifyTypes.OpenMatchMenuWindow);
                    }
                    break;
                case "zhaomuBtn":
                    Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
                    break;
                case "duiwubianjiBtn":
                    Messenger.Broadcast<bool>(NotifyTypes.OpenDuiWuEditWindow, false);
                    break;
                case "beibaoBtn":
                    Messenger.Broadcast<PropType>(NotifyTypes.OpenInventoryWindow, PropType.All);
                    break;
                case "haoyouBtn":
                    // When there is new mail, the friends window opens on its event notice tab.
                    Messenger.Broadcast<FriendsModel.Tabs>(NotifyTypes.OpenFriendsWindow, newMail ? FriendsModel.Tabs.EventNotice : FriendsModel.Tabs.MyFriends);
                    break;
                case "jingcaihuodongBtn":
                    Messenger.Broadcast(NotifyTypes.OpenActivityListWindow);
                    break;
                case "caidanBtn":
                    Messenger.Broadcast<MenusModel.Tabs>(NotifyTypes.OpenMenusWindow, MenusModel.Tabs.Team);
                    break;
                case "foodBtn":
                    Messenger.Broadcast(NotifyTypes.OpenFoodWindow);
                    break;
                case "familyBtn":
                    if (toolDesc.ContainsKey(59))
                    {
                        AlertCtrl.Show(toolDesc[59], null, string.Empty);
                    }
                    else
                    {
                        Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
                    }
                    break;

                default:
                    // Item view clicks. For example, "AdventureCopyItemView_2" splits into
                    // "AdventureCopyItemView" and "2", which selects copiesListData[2].
                    if(e.name.IndexOf("AdventureCopyItemView_") >= 0)
                    {
                        var names = e.name.Split(new char[] { '_'});
                        JArray itemData = (JArray)copiesListData[int.Parse(names[1].ToString())];
                        // Only an unlocked entry (index 8) whose id differs from the current point
                        // requests new adventure data. Clicking the current point or a locked one
                        // does nothing.
                        if ((bool)itemData[8] && (int)itemData[0] != pointId)
                        {
                            Messenger.Broadcast(NotifyTypes.CallAdventureData, new JArray(worldMapId, areaId, (int)itemData[0]));
                        }
                    }
                    break;
            }
        }

        private void OnEnable()
        {
            // Posts a heartbeat each time the window's GameObject is enabled.
            NetWork.Post(Modules.HeartBeatModule, new JArray(), 1f, null, false);//增加挂机AFK
        }

        /// <summary>
        /// First resets the mine, arena and family buttons to white. A button left out of btnTypes
        /// this time therefore loses any grey it was given before. Then it greys those listed and
        /// replaces toolDesc, which OnClick checks before opening each feature.
        /// </summary>
        public void MakeBtnsDisable(List<int> btnTypes, Dictionary<int, string> tooldesc)
        {
            wakuangBtn.defaultColor = new Color(1, 1, 1, 1);
            wakuangBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
            jingjiBtn.defaultColor = new Color(1, 1, 1, 1);
            jingjiBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
            familyBtn.defaultColor = new Color(1, 1, 1, 1);
            familyBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
            foreach (int type in btnTypes)
            {
                makeBtnDisable(type);
            }
            toolDesc = tooldesc;
        }

        /// <summary>
        /// Only 51, 54 and 59 are recognised; other codes are ignored. The grey comes from
        /// defaultColor alone, so the button stays enabled.
        /// </summary>
        private void makeBtnDisable(int type)
        {
            switch (type)
            {
                case 51:
                    wakuangBtn.defaultColor = new Color(0.6f, 0.6f, 0.6f, 1);
                    wakuangBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
                    break;
                case 54:
                    jingjiBtn.defaultColor = new Color(0.6f, 0.6f, 0.6f, 1);
                    jingjiBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
                    break;
                case 59:
                    familyBtn.defaultColor = new Color(0.6f, 0.6f, 0.6f, 1);
                    familyBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
                    break;
                default:
                    break;
            }
        }

        protected override void OnDestroy()
        {
            // Unregisters the listeners added in InitEventListeners, so Messenger no longer calls
            // into this controller after it is destroyed.
            Messenger.RemoveListener<float, float>(NotifyTypes.DoubeProduceOn, OnDoubleSpriteShow);
            Messenger.RemoveListener(NotifyTypes.DoubeProduceOff, OnDoubleSpriteHide);
        }


        /// <summary>
        /// Copies one adventure array into fields without touching the view. Layout: 0 to 2 are the
        /// map, area and point ids; 3 is the list of [id, state] event pairs; 4 and 5 are the event
        /// remaining and total; 6 and 7 the box count and limit; 8 and 9 the box remaining and
        /// total; 10 exp; 11 gold; 12 required power; 13 maximum heroes.
        /// </summary>
        public void UpdateData(JArray data)
        {
            worldMapId = (int)data[0];
            areaId = (int)data[1];
            pointId = (int)data[2];

            JArray eventData = (JArray)data[3];
            eventCur = 0;
            // Writes the events into the three fixed slots by position, so the list holds at most
            // three entries. eventCur counts the slots whose state is not 0.
            for(int i = 0; i < eventData.Count; i++)
            {
                JArray eventItem = (JArray)eventData[i];
                eventIds[i] = (int)eventItem[0];
                eventStates[i] = (short)eventItem[1];
                if (eventStates[i] != 0)
                {
                    eventCur += 1;
                }
            }
            eventMax = (short)3;
            eventBarMax = (float)data[5];
            // Turns remaining time into progress. For example, total 60 and remaining 15 gives
            // eventBarCur 45, which later draws as 0.75.
            eventBarCur = eventBarMax - (float)data[4];

            boxCur = (short)data[6];
            boxMax = (short)data[7];
            boxBarMax = (float)data[9];
            boxBarCur = boxBarMax - (float)data[8];

            exp = (int)data[10];
            gold = (int)data[11];

            needPower = (int)data[12];
            maxHeroCount = (int)data[13];
            
            foodNum = PlayerModel.instance.lHungry;
            foodMax = PlayerModel.instance.iMaxHungry;

            // The payload order is gold first, then exp.
            Messenger.Broadcast<JArray>(NotifyTypes.ResourceChangeSpeed, new JArray(gold, exp));
        }

        /// <summary>
        /// Clears scrollDirecion before storing the copy page, so the following RefreshView redraws
        /// the visible container in place instead of sliding.
        /// </summary>
        public void UpdateData(JArray adventrueData, JArray copiesData)
        {
            UpdateData(adventrueData);

            scrollDirecion = string.Empty;
            UpdateCopyItemData(copiesData);
        }

        public void RefreshView()
        {
            RefreshView(true);
        }

        /// <summary>
        /// Redraws the whole screen from the stored fields and restarts the per-second timer.
        /// ResourceChanged calls it with showFlush false, so the opening flash does not replay.
        /// </summary>
        public void RefreshView(bool showFlush)
        {
            // CancelInvoke stops the previous timerHandler repeat. Without it, each refresh would
            // add another timer and the bars would advance several steps per second.
            Dispose();

            refreshBars(true);

            expLabel.text = exp.ToString();
            goldLabel.text = gold.ToString();

            InvokeRepeating("timerHandler", 1.0f, 1.0f);

            // Picks one blocking banner, and the first matching check wins: hunger, then too many
            // team members, then too little fight power. For example, 6 members with a maximum of
            // 5 and also low power shows banner 2 (renshu) only.
            if (PlayerModel.instance.isBaoZuZero)
            {
                setState(1);
            }
            else if (PlayerModel.instance.iMemberInTeam > maxHeroCount)
            {
                setState(2);
            }
            else if (PlayerModel.instance.lFightPower < needPower)
            {
                setState(3);
            }
            else
            {
                setState(0);
            }

            OnDoubleSpriteShow(PlayerModel.instance.expSpeed, PlayerModel.instance.goldSpeed);

            RefreshCopyItem();

            startFlush(showFlush);
        }

        /// <summary>
        /// Puts the flash back to its closed pose: background height 0, marks at x = -420 and 420.
        /// It also stops their tweens, so a run still in progress cannot finish after a hide or
        /// restart.
        /// </summary>
        private void resetFlush()
        {
            startFlushBg.transform.localScale = new Vector3(1f, 0f, 1f);
            Vector3 pos1 = startFlushMark1.transform.localPosition;
            Vector3 pos2 = startFlushMark2.transform.localPosition;
            startFlushMark1.transform.localPosition = new Vector3(-420f, pos1.y, pos1.z);
            startFlushMark2.transform.localPosition = new Vector3(420f, pos2.y, pos2.z);

            iTween.Stop(startFlushBg);
            iTween.Stop(startFlushMark1);
            iTween.Stop(startFlushMark2);
        }

        /// <summary>
        /// Plays the opening flash. The background grows to full height in 0.3 s and both marks
        /// meet at x = 0 in 0.6 s. A second set of tweens, delayed 2 s, closes it in 0.2 s, with
        /// each mark leaving on the opposite side it came from (mark1 goes -420 to 0 to 420).
        /// </summary>
        private void startFlush(bool showFlush)
        {
            if (showFlush)
            {
                resetFlush();

                if (stateObj != null)
                {
                    // Restarts the banner from its right edge, so it scrolls in together with the
                    // flash.
                    stateObj.transform.localPosition = stateStartV;
                }
                iTween.ScaleTo(startFlushBg, iTween.Hash("y", 1, "islocal", true, "time", 0.3f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 0));
                iTween.MoveTo(startFlushMark1, iTween.Hash("x", 0, "islocal", true, "time", 0.6f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 0));
                iTween.MoveTo(startFlushMark2, iTween.Hash("x", 0, "islocal", true, "time", 0.6f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 0));


                iTween.ScaleTo(startFlushBg, iTween.Hash("y", 0, "islocal", true, "time", 0.2f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 2));
                iTween.MoveTo(startFlushMark1, iTween.Hash("x", 420, "islocal", true, "time", 0.2f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 2));
                iTween.MoveTo(startFlushMark2, iTween.Hash("x", -420, "islocal", true, "time", 0.2f, "loopType", "none", "easetype", iTween.EaseType.easeOutSine, "delay", 2));
            }
        }
        


        /// <summary>
        /// Draws the event, box and food bars from the stored counters. The event buttons' sprites,
        /// colours and check marks are redrawn only when refresh is true. timerHandler passes true
        /// only on ticks where a counter changed.
        /// </summary>
        private void refreshBars(bool refresh)
        {
            eventProBarLabel.text = string.Format("{0}/{1}", eventCur, eventMax);
            eventProBar.value = eventBarCur / eventBarMax;

            foodProBar.value = (float)foodNum / (float)foodMax;

            // An empty food bar starts the colour pulse in Update. Once food is above zero again,
            // the pulse stops and the button goes back to full white. For example, 0 of 100 starts
            // it, and a later 50 of 100 ends it.
            if(foodProBar.value <= 0)
            {
                foodAniamting = true;
            }

            if(foodAniamting && foodProBar.value > 0)
            {
                foodAniamting = false;
                foodBtn.defaultColor = HighFoodColor;
            }
           
            if (refresh)
            {
                for (int i=0; i < eventBtns.Count; i++)
                {
                    Color colorTemp;
                    // Child 1 of each event button is its star sprite. State 0 and unknown values
                    // share one branch, so colorTemp is assigned on every path.
                    switch(eventStates[i])
                    {
                        case 0://未激活
                        default:
                            eventBtns[i].enabled = false;
                            eventBtns[i].transform.GetChild(1).GetComponent<UISprite>().spriteName = "xingxingtubiao1";
                            colorTemp = new Color(0.5f, 0.5f, 0.5f, 1);
                            NGUIUtility.GetChildUISprite(eventBtns[i].gameObject, "gou").gameObject.SetActive(false);
                            break;
                        case 1:
                            eventBtns[i].enabled = true;
                            eventBtns[i].transform.GetChild(1).GetComponent<UISprite>().spriteName = "xingxingtubiao2";
                            colorTemp = new Color(1, 1, 1, 1);
                            NGUIUtility.GetChildUISprite(eventBtns[i].gameObject, "gou").gameObject.SetActive(false);
                            break;
                        case 2:
                            eventBtns[i].enabled = false;
                            eventBtns[i].transform.GetChild(1).GetComponent<UISprite>().spriteName = "xingxingtubiao3";
                            colorTemp = new Color(1, 1, 1, 1);
                            NGUIUtility.GetChildUISprite(eventBtns[i].gameObject, "gou").gameObject.SetActive(true);
                            break;
                    }
                    eventBtns[i].defaultColor = colorTemp;
                }
            }
            boxNumLabel.text = string.Format("{0}/{1}", boxCur, boxMax);
            boxNumProBar.value = boxBarCur / boxBarMax;
        }

        /// <summary>
        /// Chooses the exp and gold badges separately by exact float comparison. Only 1.5, 2 and
        /// 2.5 show a badge with the matching sprite; any other speed, including 1, hides it.
        /// </summary>
        public void OnDoubleSpriteShow(float expSpeed, float goldSpeed)
        {
            if (expSpeed == 1.5f)
            {
                doubleExp.SetActive(true);
                doubleExp.GetComponent<UISprite>().spriteName = "x1.5";
                // MakePixelPerfect resizes the widget to the new sprite's native size, since the
                // three badge sprites are picked at run time.
                doubleExp.GetComponent<UISprite>().MakePixelPerfect();
            }
            else if (expSpeed == 2)
            {
                doubleExp.SetActive(true);
                doubleExp.GetComponent<UISprite>().spriteName = "x2";
                doubleExp.GetComponent<UISprite>().MakePixelPerfect();
            }
            else if (expSpeed == 2.5f)
            {
                doubleExp.SetActive(true);
                doubleExp.GetComponent<UISprite>().spriteName = "x2.5";
                doubleExp.GetComponent<UISprite>().MakePixelPerfect();
            }
            else
            {
                doubleExp.SetActive(false);
            }

            if (goldSpeed == 1.5f)
            {
                doubleGold.SetActive(true);
                doubleGold.GetComponent<UISprite>().spriteName = "x1.5";
                doubleGold.GetComponent<UISprite>().MakePixelPerfect();
            }
            else if (goldSpeed == 2)
            {
                doubleGold.SetActive(true);
                doubleGold.GetComponent<UISprite>().spriteName = "x2";
                doubleGold.GetComponent<UISprite>().MakePixelPerfect();
            }
            else if (goldSpeed == 2.5f)
            {
                doubleGold.SetActive(true);
                doubleGold.GetComponent<UISprite>().spriteName = "x2.5";
                doubleGold.GetComponent<UISprite>().MakePixelPerfect();
            }
            else
            {
                doubleGold.SetActive(false);
            }
        }

        public void OnDoubleSpriteHide()
        {
            if (doubleExp != null)
            {
                doubleExp.SetActive(false);
            }

            if (doubleGold != null)
            {
                doubleGold.SetActive(false);
            }
        }

        /// <summary>
        /// Runs once per second. Each bar gains one unit per tick, so bar units are seconds.
        /// </summary>
        private void timerHandler()
        {
            // While a blocking banner is shown, nothing advances, including food.
            if(stateObj != null)
            {
                return;
            }
            bool refresh = false;
            // A full event bar unlocks one more slot, up to three. The bar resets to 0 only if
            // another slot can still be earned; otherwise it stays full.
            if(eventBarCur >= eventBarMax)
            {
                if (eventCur < eventMax)
                {
                    eventCur += 1;
                    if (eventCur < eventMax)
                    {
                        eventBarCur = 0;
                    }
                    // States are positional. With eventCur 2, slots 0 and 1 become at least 1, and
                    // a slot already at 2 keeps its state.
                    for (int i = 0; i < eventCur; i++)
                    {
                        if (eventStates[i] == 0)
                        {
                            eventStates[i] = 1;
                        }
                    }
                    refresh = true;
                }
            }
            else
            {
                eventBarCur += 1;
            }

            if(boxBarCur >= boxBarMax)
            {
                // Boxes follow the same rule as events. At boxMax the bar stays full and no more
                // boxes are counted.
                if (boxCur < boxMax)
                {
                    boxCur += 1;
                    if (boxCur < boxMax)
                    {
                        boxBarCur = 0;
                    }
                    refresh = true;
                }
            }
            else
            {
                boxBarCur += 1;
            }

            // Food drops by one each second. When it reaches zero, the hunger banner is set, and
            // the early return above then freezes all further ticks until a refresh clears the
            // state.
            if (foodNum > 0)
            {
                foodNum--;
                if (foodNum <= 0)
                {
                    setState(1);//饥饿状态
                }
            }
                // Called on every tick so the bars and the food value move each second. Only the
                // event buttons wait for refresh to be true.
                refreshBars(refresh);
        }

        /// <summary>
        /// Reads paging from indices 3 to 5 and the entries from 6. Indices 0 to 2 of this array
        /// are not used here.
        /// </summary>
        public void UpdateCopyItemData(JArray data)
        {
            pageSize = (int)data[3];
            pageIndex = (int)data[4];
            pageCount = (int)data[5];
            copiesListData = (JArray)data[6];//{range, name, icon, needpower, needcount, isbuzhen, issaodang, xingxi,unlock}
        }

        /// <summary>
        /// Sets the arrows and the page label, then fills the visible container from
        /// copiesListData. For example, pageIndex 0 of pageCount 3 disables the left arrow, enables
        /// the right one and shows "1/3".
        /// </summary>
        public void RefreshCopyItem()
        {
            if(pageIndex <= 0)
            {
                leftBtn.isEnabled = false;
            }
            else
            {
                leftBtn.isEnabled = true;
            }
            if(pageIndex >= (pageCount - 1))
            {
                rightBtn.isEnabled = false;
            }
            else
            {
                rightBtn.isEnabled = true;
            }
            pageLabel.text = string.Format("{0}/{1}", pageIndex + 1, pageCount);

            scrollDate = Time.fixedTime;
            // A slide moves 520 units, slightly more than the 510 spacing set in InitLinks.
            float scrollDistance = 510f+10;

            GameObject showPanel = copies[0];
            if (scrollDirecion == "left")
            {
                // Going forward. If copies[0] is already off to the left from a previous forward
                // slide, the two entries swap, and the hidden container is parked at x = 520 on
                // the right. The right container then becomes the visible one.
                if (copies[0].transform.localPosition.x < 0)
                {
                    copies.Add(copies[0]);
                    copies.RemoveAt(0);

                    copies[1].transform.localPosition = new Vector3(scrollDistance, 0f, 0f);
                }

                showPanel = copies[1];

                iTween.MoveTo(copies[0], iTween.Hash("x", -1f * scrollDistance, "y", 0, "islocal", true, "time", scrollTimeout, "loopType", "none", "easetype", iTween.EaseType.easeOutQuint, "delay", 0));
                iTween.MoveTo(copies[1], iTween.Hash("x", 0, "y", 0, "islocal", true, "time", scrollTimeout, "loopType", "none", "easetype", iTween.EaseType.easeOutQuint, "delay", 0));
            }
            else if (scrollDirecion == "right")
            {
                // Going back. If copies[1] sits to the right, which is the usual state, the
                // entries swap. The hidden container becomes copies[0] and is parked at -520, so
                // it can slide in from the left.
                if(copies[1].transform.localPosition.x > 0)
                {
                    copies.Add(copies[0]);
                    copies.RemoveAt(0);
                    copies[0].transform.localPosition = new Vector3(-1f * scrollDistance, 0f, 0f);
                }

                showPanel = copies[0];

                iTween.MoveTo(copies[0], iTween.Hash("x", 0, "y", 0, "islocal", true, "time", scrollTimeout, "loopType", "none", "easetype", iTween.EaseType.easeOutQuint, "delay", 0));
                iTween.MoveTo(copies[1], iTween.Hash("x", scrollDistance, "y", 0, "islocal", true, "time", scrollTimeout, "loopType", "none", "easetype", iTween.EaseType.easeOutQuint, "delay", 0));
            }
            else//如果滚动是空的的话说明是刷新数据，
            {
                foreach (GameObject copy in copies)
                {
                    // Chooses the container sitting exactly at x = 0. If a slide is still running,
                    // neither matches and copies[0] is used.
                    if (copy.transform.localPosition.x == 0)
                    {
                        showPanel = copy;
                        break;
                    }
                }
            }
            scrollDirecion = string.Empty;


            // Only the incoming container is refilled. The outgoing one keeps the old page's
            // content while it slides away, and item views beyond the entry count are hidden.
            for (int i = 0; i < showPanel.transform.childCount; i++)
            {
                GameObject obj = showPanel.transform.GetChild(i).gameObject;
                if (copiesListData.Count > i)
                {
                    obj.SetActive(true);

                    JArray itemData = (JArray)copiesListData[i];
                    // Locked entries (index 8 false) use the icon mapped under key "0" instead of
                    // their own icon.
                    NGUIUtility.GetChildUISprite(obj, "iconSprite").spriteName = Mapping.GetMapping(Mapping.XmlFile.CopyIcons, "icon", (bool)itemData[8] ? itemData[2].ToString() : "0", true).Attributes["spriteName"].Value;
                    NGUIUtility.GetChildUISprite(obj, "lock").gameObject.SetActive(!(bool)itemData[8]);
                    NGUIUtility.GetChildUILabel(obj, "copyNameLabel").text = "[E2750e]" + itemData[1].ToString() + "[-]";
                    // The bracketed hex codes are NGUI colour tags, closed by "[-]". The member
                    // count turns red when the team has more members than the entry allows, and
                    // the power turns red when the player's fight power is below the requirement.
                    NGUIUtility.GetChildUILabel(obj, "numLabel").text = (PlayerModel.instance.iMemberInTeam > (int)itemData[4] ? "[FF0000]" : "[FFFFFF]") + itemData[4].ToString() + "[-]";
                    NGUIUtility.GetChildUILabel(obj, "powerLabel").text = (PlayerModel.instance.lFightPower < (int)itemData[3] ? "[FF0000]" : "[FFFFFF]") + itemData[3].ToString() + "[-]";
                    NGUIUtility.GetChildComponent<UI2DSprite>(obj, "fubenguajizi").gameObject.SetActive((bool)itemData[6]);
                    NGUIUtility.GetChildUILabel(obj, "rangeLabel").text = "[E2750e]" + itemData[0].ToString() + "[-]";
                    // Index 6 selects the background variant. All four button state sprites get
                    // the same name, so hover and press do not change the look.
                    string backgroud = (bool)itemData[6] ? "fubenxianshibanmaoxianzhong" : "fubenxianshiban";
                    var btn = obj.GetComponent<UIButton>();
                    btn.normalSprite = backgroud;
                    btn.hoverSprite = backgroud;
                    btn.pressedSprite = backgroud;
                    btn.disabledSprite = backgroud;
                    JArray xxSum = (JArray)itemData[7];
                    // Star children are looked up as "star0", "star1" and so on, and a missing
                    // child is skipped. Values 1 and 2 pick the second and third sprite, and
                    // anything else the first.
                    for (int j = 0; j < xxSum.Count; j++)
                    {
                        UISprite star = NGUIUtility.GetChildUISprite(obj, "star" + j);
                        if (star != null)
                        {
                            string starStr;
                            switch ((int)xxSum[j])
                            {
                                case 0:
                                default:
                                    starStr = "xingxingtubiao1";
                                    break;
                                case 1:
                                    starStr = "xingxingtubiao2";
                                    break;
                                case 2:
                                    starStr = "xingxingtubiao3";
                                    break;
                            }
                            star.spriteName = starStr;
                        }
                    }
                }
                else {
                    obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only stores the flags. RefreshNotice draws them, and UpdateAllNotice calls the two in
        /// sequence.
        /// </summary>
        public void UpdateNotice(int wakuangnum, bool duiwubianjinotice, bool haoyounotice, bool jingcaihuodongnotice, int newPlayerPrize, bool zhaomunotice, bool newmail, bool sharegiftFlag, int moneytree)
        {
            wakuangNum = wakuangnum;
            duiwubianjiNotice = duiwubianjinotice;
            haoyouNotice = haoyounotice;
            jingcaihuodongNotice = jingcaihuodongnotice;
            newPlayerPrizeNotice = newPlayerPrize;
            zhaomuNotice = zhaomunotice;
            newMail = newmail;
            shareGiftFlag = sharegiftFlag;
            moneyTrees = moneytree;
        }

        public void RefreshNotice()
        {
            wakuangNoticeLabel.text = wakuangNum.ToString();
            duiwubianjiNoticeSprite.gameObject.SetActive(duiwubianjiNotice);
            // The friends dot shows for either friend notices or new mail, and the activity dot
            // for either activity notices or the share-gift flag.
            haoyouNoticeSprite.gameObject.SetActive(haoyouNotice || newMail);
            jingcaihuodongNoticeSprite.gameObject.SetActive(jingcaihuodongNotice || shareGiftFlag);
            zhaomuNoticeSprite.gameObject.SetActive(zhaomuNotice);

            // Values other than -1, 0 and 1 leave the button as it was.
            switch(newPlayerPrizeNotice)
            {
                case -1:
                    catButton.Hide();
                    break;
                case 0:
                    catButton.Show();
                    catButton.SetAnimation(false);
                    break;
                case 1:
                    catButton.Show();
                    catButton.SetAnimation(true);
                    break;
            }
            switch(moneyTrees)
            {
                case -1:
                    moneyTreeButton.Hide();
                    break;
                case 0:
                    moneyTreeButton.Show();
                    moneyTreeButton.SetAnimation(false);
                    break;
                case 1:
                    moneyTreeButton.Show();
                    moneyTreeButton.SetAnimation(true);
                    break;
            }
            // Moves the money tree button to higher anchors when the cat button is hidden and
            // lower ones when it is shown. The height stays 56 units in both cases.
            if(newPlayerPrizeNotice == -1)
            {
                moneyTreeButton.GetComponent<UIWidget>().topAnchor.absolute = -90;
                moneyTreeButton.GetComponent<UIWidget>().bottomAnchor.absolute = -146;
            }
            else
            {
                moneyTreeButton.GetComponent<UIWidget>().topAnchor.absolute = -173;
                moneyTreeButton.GetComponent<UIWidget>().bottomAnchor.absolute = -229;
            }
        }


        /// <summary>
        /// When no view exists yet, the prefab is instantiated and the data is applied in the load
        /// callback. That callback reads the static ctrl when it runs, not when it is created.
        /// Otherwise the existing view is updated at once.
        /// </summary>
        public static void Show(JArray adventrueData, JArray copiesData, bool showFlush = true)
        {
            if (ctrl == null)
            {
                Action<GameObject> loadFinish = (GameObject window) =>
                {
                    ctrl.UpdateData(adventrueData, copiesData);
                    ctrl.RefreshView(showFlush);
                };

                InstantiateView("Views/AdventureView/AdventureMainView", loadFinish, null, string.Empty, false, false);
            }
            else
            {
                ctrl.UpdateData(adventrueData, copiesData);
                ctrl.RefreshView(showFlush);
            }
        }

        /// <summary>
        /// Applies only a new copy page, for example after an arrow request, and leaves the
        /// adventure fields as they are. It does nothing while the window is absent.
        /// </summary>
        public static void ShowPage(JArray data)
        {
            if(ctrl != null)
            {
                ctrl.UpdateCopyItemData(data);
                ctrl.RefreshCopyItem();
            }
        }

        /// <summary>
        /// Looks up reportLabel by name on every call, and writes only if the window exists.
        /// </summary>
        public static void PopOneAdventureReport(string report)
        {
            if (ctrl != null)
            {
                ctrl.GetChildUILabel("reportLabel").text = report;
            }
        }

        /// <summary>
        /// Applies the restrictions only if the window exists; otherwise the call is ignored.
        /// </summary>
        public static void DisableBtns(List<int> btnTypes, Dictionary<int, string> tooldesc)
        {
            if (ctrl != null)
            {
                ctrl.MakeBtnsDisable(btnTypes, tooldesc);
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            Messenger.Broadcast(NotifyTypes.ShowAdventureWorld);
        }

        public override void HideWindow()
        {
            base.HideWindow();
            Messenger.Broadcast(NotifyTypes.HideAdventureWorld);
            // Resets the flash on hide, so it does not reappear half-finished when the window is
            // shown again.
            resetFlush();
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                Close(string.Empty);
            }
        }

        /// <summary>
        /// 1, 2 and 3 select the hunger, member-count and power banners. Any other value, including
        /// 0, clears stateObj and hides the panel, which lets timerHandler run again.
        /// </summary>
        private void setState(short state)
        {
            stateObj = null;
            switch (state)
            {
                case 1:
                    stateObj = kongfu;
                    break;
                case 2:
                    stateObj = renshu;
                    break;
                case 3:
                    stateObj = zhanli;
                    break;
                default:
                    break;
            }
            if (stateObj != null)
            {
                statePanel.SetActive(true);

                // Hides all three banner children before activating the chosen one, so only one is
                // ever visible.
                kongfu.SetActive(false);
                renshu.SetActive(false);
                zhanli.SetActive(false);
                stateObj.SetActive(true);
            }
            else
            {
                statePanel.SetActive(false);
            }
        }

        /// <summary>
        /// Takes new food values from the model and redraws without the flash. RefreshView also
        /// restarts the timer and re-checks the blocking state, so a refilled player leaves the
        /// hunger banner.
        /// </summary>
        public void ResourceChanged(PlayerModel model)
        {
            foodNum = model.lHungry;
            foodMax = model.iMaxHungry;
            RefreshView(false);
        }

        public static void OnResourceChanged(PlayerModel model)
        {
            if(ctrl!=null)
            {
                ctrl.ResourceChanged(model);
            }
        }

        /// <summary>
        /// Runs every frame. It scrolls the banner and, while the food bar is empty, pulses the
        /// food button colour.
        /// </summary>
        private void Update()
        {
            if (statePanel.activeSelf && stateObj != null)
            {
                // Moves left by stateSpeed per frame, from 300 to -650: 950 frames per pass, about
                // 16 s at 60 frames per second. Then it jumps back to the start.
                stateObj.transform.localPosition = new Vector3(stateObj.transform.localPosition.x - stateSpeed, 0, 0);
                if (stateObj.transform.localPosition.x <= stateEndV.x)
                {
                    stateObj.transform.localPosition = stateStartV;
                }
            }

            if(foodAniamting)
            {
                // Each frame closes a deltaTime*6 fraction of the gap to the target colour. The
                // red channel, on a 0 to 255 scale, decides when to reverse: within 10 of 255 the
                // target flips to grey, and within 10 of 125 it flips back to white.
                foodBtn.defaultColor = Color.Lerp(foodBtn.defaultColor, TargetFoodColor, Time.deltaTime * 6);
                if(HighFoodColor.r*255 - foodBtn.defaultColor.r*255 < 10)
                {
                    TargetFoodColor = LowFoodColor;
                }
                else if(foodBtn.defaultColor.r*255-LowFoodColor.r*255 <10)
                {
                    TargetFoodColor = HighFoodColor;
                }
            }
        }

        public static void UpdateAllNotice(int wakuangnum, bool duiwubianjinotice, bool haoyounotice, bool jingcaihuodongnotice, int newPlayerPrize, bool zhaomunotice, bool newMail, bool shareGiftFlag, int moneyTree)
        {
            // Notices are applied only while the window's GameObject is active. Calls made while
            // it is inactive are dropped, and the dots stay as they were until the next call.
            if (ctrl != null && ctrl.gameObject.activeSelf)
            {
                ctrl.UpdateNotice(wakuangnum, duiwubianjinotice, haoyounotice, jingcaihuodongnotice, newPlayerPrize, zhaomunotice, newMail, shareGiftFlag, moneyTree);
                ctrl.RefreshNotice();
            }
        }

        public void Dispose()
        {
            // CancelInvoke stops every Invoke on this component, which here is the timerHandler
            // repeat started by RefreshView.
            CancelInvoke();
        }

        /// <summary>
        /// Explicit ICtrlBase members forward to the inherited DestoryWindow and Id.
        /// </summary>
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
