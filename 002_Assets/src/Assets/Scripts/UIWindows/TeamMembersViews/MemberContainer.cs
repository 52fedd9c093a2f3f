/*
 * One hero row in a list. Awake caches the child widgets and wires the buttons, and RefreshView
 * fills the row from a HeroModule. The static ac hook then lets the opening window adjust the
 * buttons of every row it refreshes. RequestDataEcho can partly update a row from a server echo.
 * While production is running for one of the player's deployed heroes, Update rereads the level,
 * power, weapon and experience fields every frame, so changes to heroData show without a full
 * refresh.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //英雄列表的一行：头像、名字、等级、战力、武器等级、经验条、觉醒等级。
    //按钮点击广播"OnHeroButtonClick"，打开列表的窗口用ac定制按钮
    public class MemberContainer : BaseListItem
    {
        /// <summary>
        /// Static, so one hook applies to every row until it is replaced. It runs at the end of
        /// each RefreshAwakeView.
        /// </summary>
        public static Action<MemberContainer> ac;

        [HideInInspector] public HeroModule heroData;
        [HideInInspector] public UIButton button;
        [HideInInspector] public UIButton button1;
        [HideInInspector] public UIButton button2;
        [HideInInspector] public UIWidget confirmContainer;
        [HideInInspector] public UISlider expSlider;
        [HideInInspector] public UILabel huoBanDengJiLabel;

        private UILabel nameLabel;
        private UILabel huoBanZhanLiLabel;
        private UILabel wuQiDengJiLabel;
        private UI2DSprite roleSprite;
        private UISprite roleBGSprite;
        private AwakeLevelBannerCtrl awakeLevelBanner;
        /// <summary>
        /// Stays -1 until data has been set.
        /// </summary>
        private int index = -1;
        private bool addingExp;

        protected virtual void Awake()
        {
            nameLabel = gameObject.GetChildUILabel("NameLabel");
            huoBanDengJiLabel = gameObject.GetChildUILabel("HuoBanDengJiLabel");
            huoBanZhanLiLabel = gameObject.GetChildUILabel("HuoBanZhanLiLabel");
            wuQiDengJiLabel = gameObject.GetChildUILabel("WuQiDengJiLabel");
            expSlider = gameObject.GetChildComponent<UISlider>("ExpSlider");
            roleSprite = gameObject.GetChildComponent<UI2DSprite>("RoleSprite");
            roleBGSprite = gameObject.GetChildUISprite("RoleBGSprite");
            awakeLevelBanner = gameObject.GetChildComponent<AwakeLevelBannerCtrl>("AwakeLevelBanner");
            button = gameObject.GetChildUIButton("OrangeButton");
            // Optional controls are searched among inactive children too and come back null when
            // the prefab lacks them. The handlers below are wired only for controls that are
            // found.
            button1 = GetOptional<UIButton>("AwakeButton");
            button2 = GetOptional<UIButton>("DuanZaoButton");
            confirmContainer = GetOptional<UIWidget>("ConfirmContainer");

            EventDelegate.Set(button.onClick, () => Messenger.Broadcast<MemberContainer>("OnHeroButtonClick", this));
            if (button1 != null)
            {
                // The awake and forge buttons act only while FireCtrl is open.
                EventDelegate.Set(button1.onClick, () => { if (FireCtrl.ctrl != null) FireCtrl.ctrl.OnAwakeButtonClick(this); });
            }
            if (button2 != null)
            {
                EventDelegate.Set(button2.onClick, () => { if (FireCtrl.ctrl != null) FireCtrl.ctrl.OnDuanZaoClick(this); });
            }
            UIEventListener.Get(roleSprite.gameObject).onClick = OnRoleClick;
        }

        //只有部分列表（解雇列表）的行带这些控件
        private T GetOptional<T>(string name) where T : Component
        {
            return GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == name);
        }

        private void OnRoleClick(GameObject go)
        {
            // Clicks do nothing before data is set or when the hero is marked unclickable. The
            // player's own heroes open the member detail; other heroes open the friend detail for
            // OtherFriendModel.sFriendId.
            if (heroData == null || !heroData.heroClickable)
            {
                return;
            }
            if (heroData.bIsMine)
            {
                Messenger.Broadcast<int>(NotifyTypes.OpenMemberDetailWindow, heroData.iId);
            }
            else
            {
                Messenger.Broadcast<int, string>(NotifyTypes.OpenFriendMemberDetailWindow, heroData.iId, OtherFriendModel.sFriendId);
            }
        }

        public override void OnSetItemData(int index, object obj)
        {
            RefreshView(obj, index);
        }

        public virtual void RefreshView(object data, int index)
        {
            // The row keeps the HeroModule it was given, so later changes to its fields show on
            // the next refresh or during the per-frame experience growth.
            heroData = (HeroModule)data;
            this.index = index;
            nameLabel.text = heroData.sName;
            Statics.Set2DSpriteToUI2DSprite(roleSprite, heroData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
            roleBGSprite.spriteName = Singleton<QualityMapping>.It.Get(heroData.iQuality.ToString()).sprite;
            RefreshAwakeView();
            // Production state is re-evaluated on each refresh, so an earlier StopAddingExp is
            // undone here.
            ChangeProduct(PlayerModel.instance.bProductFlag);
        }

        public void RefreshView()
        {
            RefreshView(heroData, index);
        }

        //觉醒后等级、经验、战力也会变，一并刷新
        public void RefreshAwakeView()
        {
            awakeLevelBanner.RefreshView(heroData.iAwakeLevel, heroData.iMaxAwakeLevel);
            RefreshBasicInfo();
            if (ac != null)
            {
                ac(this);
            }
        }

        public void RefreshBasicInfo()
        {
            huoBanDengJiLabel.text = heroData.iLevel.ToString();
            huoBanZhanLiLabel.text = heroData.iPower.ToString();
            // Shown as current level over maximum, for example 3/10.
            wuQiDengJiLabel.text = heroData.iWeaponLevel + "/" + heroData.iMaxWeaponLevel;
            // Guarded against a zero requirement: iExp 30 of iNeedExp 120 gives 0.25, and iNeedExp
            // 0 gives 0.
            expSlider.value = heroData.iNeedExp > 0 ? (float)heroData.iExp / heroData.iNeedExp : 0;
        }

        //RequestMemberData返回：0:英雄详情(0:英雄 1:技能)
        public void RequestDataEcho(JArray data)
        {
            // Only the progress fields are copied from the echo hero. The row therefore keeps its
            // existing HeroModule, along with its name, icon, quality and ownership.
            HeroModule hero = new HeroModule((JArray)data[0][0]);
            heroData.iLevel = hero.iLevel;
            heroData.iExp = hero.iExp;
            heroData.iNeedExp = hero.iNeedExp;
            heroData.iPower = hero.iPower;
            heroData.iAwakeLevel = hero.iAwakeLevel;
            heroData.iMaxAwakeLevel = hero.iMaxAwakeLevel;
            heroData.iWeaponLevel = hero.iWeaponLevel;
            heroData.iMaxWeaponLevel = hero.iMaxWeaponLevel;
            RefreshView();
        }

        //生产中上阵英雄的经验条随经验增长
        public void ChangeProduct(bool flag)
        {
            // The condition is evaluated left to right, so a null heroData turns growth off
            // instead of throwing.
            addingExp = flag && heroData != null && heroData.isUp && heroData.bIsMine && heroData.enablePopExp;
        }

        public void StopAddingExp()
        {
            addingExp = false;
        }

        void Update()
        {
            // heroData is reread every frame rather than on events, so anything that updates the
            // hero's experience elsewhere shows up immediately.
            if (addingExp)
            {
                RefreshBasicInfo();
            }
        }
    }
}
