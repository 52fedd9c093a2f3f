/*
 * Drives the player status bar: it fills the shared PlayerModel from server JArray packets and
 * copies nickname, resource counts, fight power and league badge into NGUI labels. Show loads the
 * view, binds the singleton model, parses the full packet with UpdateData and draws it with
 * RefreshView, which also starts the global heartbeat on its first call after each Awake.
 * UpdateBeatData is static and parses the shorter heartbeat packet into the singleton even when no
 * view exists. It redraws the live view through ctrl when dataChanged is set and calls
 * ChangeProduct when productFlagChanged is set; ChangeProduct switches between a per-second gold
 * coroutine and a stopped indicator.
 */
using UnityEngine;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections;
using Game.Battle;

namespace Game
{
    public class PlayerStateCtrl : CtrlBase<PlayerModel, PlayerStateCtrl>, ICtrlBase
    {
        /// <summary>
        /// Labels are bound by name in InitLinks and written from model in RefreshView; AddGold
        /// also rewrites jinBiLabel every second while production runs.
        /// </summary>
        private UILabel userNamerLabel;
        private UILabel huiZhangLabel;
        private UILabel jinBiLabel;
        private UILabel xueZuanLabel;
        private UILabel jiangQuanLabel;
        private UILabel powerLabel;

        [HideInInspector]
        public UIButton infoBtn;
        private UIButton rechargeBtn;
        /// <summary>
        /// Static, so every instance shares it: once UpdateData sets it to 1, the hungry sound is
        /// skipped on every later packet.
        /// </summary>
        static int hungryTime = 0;

        private GameObject productStopGameObject;
        /// <summary>
        /// ChangeProduct shows exactly one of goldAnimation and shouyitingzhi, depending on
        /// bProductFlag.
        /// </summary>
        private GameObject goldAnimation;
        private GameObject shouyitingzhi;

        private UISprite jingJiSprite;
        private UILabel jingJiLabel;

        void Awake()
        {
            base.Awake();
            // Resets the static counter so that the first RefreshView of this new instance starts
            // the heartbeat again.
            ShowCounter = 0;
            // Marks the production flag as changed. The next UpdateBeatData that still sees it
            // then broadcasts ProductStateChange and calls ChangeProduct, so the new view's
            // animation matches bProductFlag.
            PlayerModel.instance.productFlagChanged = true;
        }

        protected override void InitLinks()
        {
            userNamerLabel = GetChildUILabel("UserNameLabel");
            huiZhangLabel = GetChildUILabel("HuiZhangLabel");
            jinBiLabel = GetChildUILabel("JinBiLabel");
            xueZuanLabel = GetChildUILabel("XueZuanLabel");
            jiangQuanLabel = GetChildUILabel("JiangQuanLabel");
            powerLabel = GetChildUILabel("PowerLabel");

            infoBtn = GetChildUIButton("InfoBtn");
            rechargeBtn = GetChildUIButton("RechargeBtn");

            goldAnimation = GetChild("GoldSpriteAnimation");
            this.shouyitingzhi = GetChild("shouyitingzhi");

            jingJiSprite = GetChildUISprite("JingJiSprite");
            // JingJiLabel is looked up under JingJiSprite, not the view root, so hiding the badge
            // GameObject hides the label with it.
            jingJiLabel = NGUIUtility.GetChildUILabel(jingJiSprite.gameObject, "JingJiLabel");
        }

        protected override void InitEventListeners()
        {
            // NGUI's EventDelegate.Set replaces any delegates already on the list, so running this
            // again does not stack handlers.
            EventDelegate.Set(infoBtn.onClick, OnInfoClick);
            EventDelegate.Set(rechargeBtn.onClick, OnRechargeClick);
        }

        public void RefreshView()
        {
            // RefreshNickName also writes the name back into model; here it is passed model's own
            // value, so only the label changes.
            RefreshNickName(model.sNickName);
            huiZhangLabel.text = model.lPlaque.ToString();
            jinBiLabel.text = model.lGold.ToString();
            xueZuanLabel.text = model.lBloodDiamond.ToString();
            jiangQuanLabel.text = model.lLottery.ToString();
            powerLabel.text = model.lFightPower.ToString();
            // The badge is switched on first so that an earlier None league, which hid it, cannot
            // keep it hidden; a None league then hides it again.
            if(!jingJiSprite.gameObject.activeSelf)
            {
                jingJiSprite.gameObject.SetActive(true);
            }
            if (model.leagueType == LeagueType.None)
            {
                jingJiSprite.gameObject.SetActive(false);
            }
            else
            {
                // The sprite name comes from the ratedbattleicon/icon Mapping node keyed by the
                // enum's integer value. A node without a spriteName attribute makes .Value throw.
                jingJiSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", ((int)model.leagueType).ToString(), true).Attributes["spriteName"].Value;
                if(model.leagueType == LeagueType.Master)
                {
                    // Only Master shows a number. The absolute rank is split into digits and each
                    // digit gets an r prefix, e.g. iLeagueRank -42 gives r4r2. Other leagues leave
                    // jingJiLabel's text unchanged.
                    int rank = Mathf.Abs(model.iLeagueRank);
                    char[] chars = rank.ToString().ToCharArray();

                    string code = chars.Aggregate(string.Empty, (current, charText) => current + ("r" + charText));
                    jingJiLabel.text = code;
                }
            }

            // The panel is anchored to the global UI parent on every refresh, then ReAnchor is
            // called.
            var uiPanel = GetComponent<UIPanel>();
            uiPanel.SetAnchor(Global.It.UIParentTransform.gameObject);
            ReAnchor();

            // ShowCounter is static but reset in Awake, so the first RefreshView after each Awake
            // starts the heartbeat and later refreshes do not.
            if(ShowCounter < 1)
            {
                ShowCounter++;
                Global.It.StartHeartBeat();
            }
        }

        void OnInfoClick()
        {
            // Clicks are ignored while a battle controller exists. Otherwise the button is
            // disabled and the resource window is toggled: closed if its controller is live, else
            // requested with OpenResourceWindow.
            if(BattleCtrl.ctrl != null)
            {
                return;
            }
            infoBtn.isEnabled = false;

            if(ResourceInfoCtrl.ctrl != null)
            {
                ResourceInfoCtrl.ctrl.CloseResourceWindow(null);
            }
            else
            {
                Messenger.Broadcast(NotifyTypes.OpenResourceWindow);
            }
                
        }

        void OnRechargeClick()
        {
            if (BattleCtrl.ctrl != null)
            {
                return;
            }
            // Also ignored during battle; otherwise it only broadcasts a request for recharge
            // data.
            Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
        }

        public void UpdateData(JArray data)
        {
            // Expects the full packet: [0] nickname, [1] an array of [resourceId, amount] pairs,
            // [2] to [13] fixed scalar fields in the order below. A missing index or an
            // incompatible token makes the cast throw.
            model.sNickName = (string)data[0];

            foreach (JArray dataItem in (JArray)data[1])
            {
                // Resource ids without a case fall to default and are dropped. For example, the
                // pair [(int)Resource.Gold, 500] sets lGold to 500, while an unmatched id changes
                // nothing.
                switch ((Resource)(int)dataItem[0])
                {
                    case Resource.Plaque:
                        model.lPlaque = (long)dataItem[1];
                        break;
                    case Resource.Hungry:
                        model.lHungry = (long)dataItem[1];
                        break;
                    case Resource.Lottery:
                        model.lLottery = (long)dataItem[1];
                        break;
                    case Resource.Gold:
                        model.lGold = (long)dataItem[1];
                        break;
                    case Resource.GlodMan:
                        model.lGoldMan = (long)dataItem[1];
                        break;
                    case Resource.BloodDiamond:
                        model.lBloodDiamond = (long)dataItem[1];
                        break;
                    case Resource.Detonator:
                        model.lDetonator = (long)dataItem[1];
                        break;
                    case Resource.HeroFragment:
                        model.lHeroFragment = (long)dataItem[1];
                        break;
                    case Resource.Soul1:
                        model.lSoul1 = (long)dataItem[1];
                        break;
                    case Resource.Soul2:
                        model.lSoul2 = (long)dataItem[1];
                        break;
                    case Resource.Soul3:
                        model.lSoul3 = (long)dataItem[1];
                        break;
                    case Resource.Soul4:
                        model.lSoul4 = (long)dataItem[1];
                        break;
                    case Resource.TianTiCoin:
                        model.TianTiCoin = (long)dataItem[1];
                        break;
						case Resource.FamilyCoin:
                        model.FamilyCoin = (long)dataItem[1];
                        break;
                    default:
                        break;
                }
            }

            model.lFightPower = (long)data[2];
            model.iMemberInTeam = (int)data[3];
            model.iMemberMax = (int)data[4];

            model.iHeroId = (int)data[5];

            model.WorldId = (int)data[6];
            model.AreaId = (int)data[7];
            model.PointId = (int)data[8];
            model.iMaxHungry = (int)data[9];
            model.sHeorIconId = (string)data[10];
            model.iHeroQuality = (int)data[11];

            // Any int casts to the enum, including values with no named member, and RefreshView
            // uses it as the Mapping key.
            model.leagueType = (LeagueType)(int)data[12];
            model.iLeagueRank = (int)data[13];

            // dataChanged is read and cleared here, so ResourceChange fires once per packet that
            // set it. This overload redraws nothing; Show calls RefreshView right after it.
            if (model.dataChanged)
            {
                Messenger.Broadcast<PlayerModel>(NotifyTypes.ResourceChange, model);
                model.dataChanged = false;
            }

            // The sound plays only the first time lHungry is at or below zero, because hungryTime
            // becomes 1 and is shared by all instances.
            if(model.lHungry <= 0 &&  0 == hungryTime)
            {
                ++hungryTime;
                AudioManager.PlaySound("hungry");
            }
        }

        /// <summary>
        /// The heartbeat layout is shifted from UpdateData: [0] resource pairs, [1] fight power,
        /// [2] to [6] team size and location, [7] production flag, [9] pickaxe count. It writes the
        /// singleton directly, so it works with no view open.
        /// </summary>
        public static void UpdateBeatData(JArray data)
        {
            PlayerModel model = Singleton<PlayerModel>.It;

            foreach (JArray dataItem in (JArray)data[0])
            {
                // Only the twelve resources listed here are read; other ids, including the
                // TianTiCoin and FamilyCoin that UpdateData handles, fall to default.
                switch ((Resource)(int)dataItem[0])
                {
                    case Resource.Plaque:
                        model.lPlaque = (long)dataItem[1];
                        break;
                    case Resource.Hungry:
                        model.lHungry = (long)dataItem[1];
                        break;
                    case Resource.Lottery:
                        model.lLottery = (long)dataItem[1];
                        break;
                    case Resource.Gold:
                        model.lGold = (long)dataItem[1];
                        break;
                    case Resource.GlodMan:
                        model.lGoldMan = (long)dataItem[1];
                        break;
                    case Resource.BloodDiamond:
                        model.lBloodDiamond = (long)dataItem[1];
                        break;
                    case Resource.Detonator:
                        model.lDetonator = (long)dataItem[1];
                        break;
                    case Resource.HeroFragment:
                        model.lHeroFragment = (long)dataItem[1];
                        break;
                    case Resource.Soul1:
                        model.lSoul1 = (long)dataItem[1];
                        break;
                    case Resource.Soul2:
                        model.lSoul2 = (long)dataItem[1];
                        break;
                    case Resource.Soul3:
                        model.lSoul3 = (long)dataItem[1];
                        break;
                    case Resource.Soul4:
                        model.lSoul4 = (long)dataItem[1];
                        break;
                    default:
                        break;
                }
            }

            model.lFightPower = (long)data[1];
            model.iMemberInTeam = (int)data[2];
            model.iMemberMax = (int)data[3];
            model.WorldId = (int)data[4];
            model.AreaId = (int)data[5];
            model.PointId = (int)data[6];
            model.bProductFlag = (bool)data[7];
            model.iPickaxeNumber = (int)data[9];

            // On a reported change, listeners are notified and the open view, if any, is redrawn
            // before the flag is cleared.
            if (model.dataChanged)
            {
                Messenger.Broadcast<PlayerModel>(NotifyTypes.ResourceChange, model);
                if (PlayerStateCtrl.ctrl != null)
                {
                    PlayerStateCtrl.ctrl.RefreshView();
                }
                model.dataChanged = false;
            }

            // The production state is pushed only when productFlagChanged is set. The flag is
            // cleared here, so each change switches the animation once.
            if(model.productFlagChanged)
            {
                Messenger.Broadcast<bool>(NotifyTypes.ProductStateChange, model.bProductFlag);
                model.productFlagChanged = false;
                if (PlayerStateCtrl.ctrl != null)
                {
                    PlayerStateCtrl.ctrl.ChangeProduct(model.bProductFlag);
                }
            }
        }

        /// <summary>
        /// 改变生产状态动画
        /// </summary>
        void ChangeProduct(bool flag)
        {
            // Stopping AddGold by name first keeps at most one gold loop running. Without it,
            // repeated true flags would stack loops and multiply the gold tick.
            StopCoroutine("AddGold");
            if (!flag)
            {
                goldAnimation.SetActive(false);
                shouyitingzhi.SetActive(true);
            }
            else
            {
                StartCoroutine("AddGold");
                shouyitingzhi.SetActive(false);
                goldAnimation.SetActive(true);
            }
        }

        /// <summary>
        /// Copies only nickname, gold, lottery, blood diamond, plaque and hungry from the given
        /// model and redraws nothing; other fields keep their values.
        /// </summary>
        public void UpdateData(PlayerModel modelData)
        {
            model.sNickName = modelData.sNickName;
            model.lGold = modelData.lGold;
            model.lLottery = modelData.lLottery;
            model.lBloodDiamond = modelData.lBloodDiamond;
            model.lPlaque = modelData.lPlaque;
            model.lHungry = modelData.lHungry;
        }

        IEnumerator AddGold()
        {
            while (true)
            {
                // Each second this adds floor(goldPerSecond * goldSpeed) to lGold and shows the
                // new value, e.g. 2.5 * 1.5 = 3.75 adds 3. The loop ends when ChangeProduct stops
                // it or the GameObject is disabled.
                yield return new WaitForSeconds(1);
                model.lGold += Mathf.FloorToInt(model.goldPerSecond * model.goldSpeed);
                jinBiLabel.text = model.lGold.ToString();
            }
        }

        public static void Show(JArray data)
        {
            // Runs after the view prefab has loaded. Model must be bound before UpdateData, which
            // writes into it; RefreshView then reads it.
            Action<GameObject> onWindowLoadedHandler = window =>
            {
                var ctrl = window.GetComponent<PlayerStateCtrl>();

                ctrl.model = Singleton<PlayerModel>.It;
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };
            InstantiateView("Views/PlayerStatesView", onWindowLoadedHandler);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }

        internal void RefreshNickName(string nickname)
        {
            model.sNickName = nickname;
            userNamerLabel.text = model.sNickName;
        }

        internal void RefreshDiamond()
        {
            // Redraws only the diamond label from the current model value.
            xueZuanLabel.text = model.lBloodDiamond.ToString();
        }

        static int ShowCounter = 0;
    }
}
