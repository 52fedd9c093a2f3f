/*
 * Builds a registry of numbered protocol modules. Each public static field pairs an int id with a
 * NotifyTypes value, and some fields also carry a list of other modules that they bundle. Field
 * initializers run top to bottom, so every module placed in a list is declared above the composite
 * that holds it, and the composite keeps references to those same instances. After every field
 * exists, the static constructor scans all public static fields by reflection and indexes each
 * module by its id in a private dictionary, logging and skipping any id already present. GetModule
 * is the only lookup over that dictionary and returns null, with a warning, for an unknown id.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Game
{
    /// <summary>
    /// All state here is static. The type initializes on first use, which builds every module and
    /// the id dictionary in one pass. To add a module, declare another public static Module field;
    /// the reflection scan in the static constructor registers it with no other change. Nothing in
    /// this class reads notify or list after construction; they are only stored on each Module.
    /// </summary>
    class Modules
    {
        /// <summary>
        /// The int assigned to module is the dictionary key, so it must be unique across the whole
        /// class, composite ids included. The notify value does not have to be unique, and several
        /// groups below share one notify value under separate ids.
        /// </summary>
        public static Module AlertMsg = new Module { module = 886,notify =  NotifyTypes.AlertMsgEcho };
        public static Module PopMsg = new Module { module = 887, notify = NotifyTypes.PopMsgEcho };
        // Login
        public static Module Login = new Module { module = 1000, notify = NotifyTypes.LoginEcho };
        public static Module CreateRole = new Module { module = 1001, notify = NotifyTypes.CreateRoleEcho  };
        /// <summary>
        /// PlayerInfo is declared before MenusInfo, MembersAwakeConfirmInfoMulti, MembersAwakeMulti
        /// and ZhuHunInfoMultiModule, and each of those four composites holds this same instance in
        /// its list.
        /// </summary>
        public static Module PlayerInfo = new Module { module = 1002, notify = NotifyTypes.PlayerInfoEcho };
        public static Module InlineInfo = new Module {module = 1003 , notify = NotifyTypes.CallInlineInfoEcho};
        /// <summary>
        /// GetMenuOpenInfo must stay above MiningBaseDataMulti and MenusInfo, which list it. A
        /// static field holds null until its own initializer runs, so moving it below either
        /// composite would leave a null slot in that composite's array.
        /// </summary>
        public static Module GetMenuOpenInfo = new Module { module = 1010, notify = NotifyTypes.GetMenuOpenInfoEcho };
        public static Module EnableFunction = new Module { module = 1011, notify = NotifyTypes.EnableFunctionEcho };
        public static Module HeartBeatModule = new Module { module = 1111 , notify = NotifyTypes.HeartBeatModuleEcho};
        // Mining
        public static Module CallMiningData = new Module { module = 2000, notify = NotifyTypes.CallMiningDataEcho };
        public static Module StartDigInMining = new Module { module = 2001, notify = NotifyTypes.StartDigInMiningEcho };
        public static Module HarvestOreInMining = new Module { module = 2002, notify = NotifyTypes.HarvestOreInMiningEcho };
        public static Module ResetMining = new Module { module = 2003, notify = NotifyTypes.ResetMiningEcho };
        /// <summary>
        /// MiningBaseData sets no notify. It is registered under 2006 on its own and also sits
        /// inside MiningBaseDataMulti. The other modules in this file that leave notify unset, such
        /// as BuySometingInfoModule, CallAdventureData, GetPartOfBadgesData or RechargePrizeInfo,
        /// likewise each appear in at least one composite's list.
        /// </summary>
        public static Module MiningBaseData = new Module { module = 2006};
        /// <summary>
        /// The composite takes id 20060 rather than its member's 2006 because both are keys in the
        /// same dictionary. Had it reused 2006, the static constructor would log a duplicate and
        /// register only one of the two. The array keeps its members in the written order:
        /// MiningBaseData first, then GetMenuOpenInfo.
        /// </summary>
        public static Module MiningBaseDataMulti = new Module { module = 20060, 
            list = new[]{ MiningBaseData , GetMenuOpenInfo } ,notify = NotifyTypes.MiningBaseDataEcho};
        public static Module AccelerationDigInMining = new Module { module = 2004, notify = NotifyTypes.AccelerationDigInMiningEcho};
        public static Module CancelDigInMining = new Module { module = 2005, notify = NotifyTypes.CancelDigInMiningEcho};
        public static Module FriedGranite = new Module { module = 2007, notify = NotifyTypes.FriedGraniteEcho};
        public static Module CallMiningEventData = new Module { module = 2009, notify = NotifyTypes.CallMiningEventDataEcho};
        public static Module CompleteMiningEvent = new Module { module = 2010, notify = NotifyTypes.CompleteMiningEventEcho};
        /// <summary>
        /// BuySometingInfoModule (2013) is the single member of both BuyDetonatorInfoModel and
        /// BuyStrengthInfoModel, so both composites point at this one object.
        /// </summary>
        public static Module BuySometingInfoModule = new Module { module = 2013};
        public static Module RefightToBoss = new Module { module = 2014, notify = NotifyTypes.RefightToBossEcho};
        public static Module CallDigQueueData = new Module { module = 2015, notify = NotifyTypes.CallDigQueueDataEcho};
        // Gold Mine
        public static Module CallTilesDataSaveAsCache = new Module { module = 2016, notify = NotifyTypes.CallTilesDataSaveAsCacheEcho};
        public static Module CallHiddenMineGamePanelData = new Module { module = 2017, notify = NotifyTypes.CallHiddenMineGamePanelEcho};
        public static Module ReceiveHiddenMineGameRewards = new Module { module = 2018, notify = NotifyTypes.ReceiveHiddenMineGameRewardsEcho};
        public static Module HiddenMineGameOver = new Module { module = 2019, notify = NotifyTypes.HiddenMineGameOverEcho};
        // Mining and Copy
        public static Module BuyDetonatorInfoModel = new Module { module = 10050 ,list = new []{ BuySometingInfoModule} , notify = NotifyTypes.BuyDetonatorInfoEcho};
        public static Module BuyStrengthInfoModel = new Module { module = 10053 ,list = new []{ BuySometingInfoModule} , notify = NotifyTypes.BuyStrengthInfoEcho};
        //TeamInfo
        public static Module FillStrengthInfo = new Module { module = 2011, notify = NotifyTypes.FillStrengthInfoEcho};
        public static Module FillStrength = new Module { module = 2012, notify = NotifyTypes.FillStrengthEcho};
        /// <summary>
        /// ResourceViewInfo uses 2008, a number inside the mining block, although it is declared in
        /// this group. The dictionary keys by id alone, so where a field sits in the file has no
        /// effect on lookup.
        /// </summary>
        public static Module ResourceViewInfo = new Module { module = 2008, notify = NotifyTypes.ResourceViewInfoEcho };
        // Team
        public static Module CallTeamMembers = new Module {module = 4000, notify = NotifyTypes.CallTeamMembersEcho};
        public static Module RequestPoperty = new Module {module =  4012, notify = NotifyTypes.RequestPopertyEcho};
        /// <summary>
        /// DuiWuEditInfo bundles two members in a fixed order, CallTeamMembers then RequestPoperty,
        /// and both are declared just above it as the initialization order requires.
        /// </summary>
        public static Module DuiWuEditInfo = new Module {module =  10002 ,list = new []{ CallTeamMembers ,RequestPoperty}, notify = NotifyTypes.DuiWuEditInfoEcho};
        public static Module SiteEdit = new Module {module = 4001, notify = NotifyTypes.SiteEditEcho};
        /// <summary>
        /// ShangZhen and XiaZhen have different ids (10003, 10004) and notify values but the same
        /// single member, SiteEdit (4001).
        /// </summary>
        public static Module ShangZhen = new Module {module =  10003, list = new []{ SiteEdit } , notify = NotifyTypes.ShangZhenEcho};
        public static Module XiaZhen = new Module {module = 10004, list = new []{ SiteEdit }, notify = NotifyTypes.XiaZhenEcho};
        public static Module OrderSites = new Module {module = 4002, notify = NotifyTypes.OrderSitesEcho };
        public static Module MemberDetail = new Module {module = 4004, notify = NotifyTypes.MemberDetailEcho};
        /// <summary>
        /// RequestMemberData (610002) and LevelUpInfo (610001) both wrap MemberDetail. LevelUpInfo
        /// sets a list but assigns no notify.
        /// </summary>
        public static Module RequestMemberData = new Module {module = 610002, list = new []{ MemberDetail }, notify = NotifyTypes.RequestMemberDataEcho};
        public static Module LevelUpInfo = new Module {module = 610001 , list = new []{ MemberDetail }};
        
        public static Module FireInfo = new Module {module = 10001, list = new []{ CallTeamMembers}, notify = NotifyTypes.FireInfoEcho};
        public static Module BatchFireInfo = new Module {module = 10005, list = new []{ CallTeamMembers}, notify = NotifyTypes.BatchFireInfoEcho};
        public static Module BatchFire = new Module {module = 4003, notify = NotifyTypes.BatchFireEcho};
        /// <summary>
        /// SingleFire lists BatchFire as its only member, so a lookup of 4003 and a lookup of 10006
        /// both lead to the same BatchFire object, directly or through the list.
        /// </summary>
        public static Module SingleFire = new Module { module = 10006 , list = new []{BatchFire} ,notify = NotifyTypes.SingleFireEcho};
        // 頭頂寫的字
        public static Module FightWordsInfo = new Module {module = 7900, notify = NotifyTypes.FightWordsInfoEcho};
        public static Module ChangeFightWords = new Module {module =  7901,notify =  NotifyTypes.ChangeFightWordsEcho};
        public static Module AChargePrizeInfo = new Module {module = 7302, notify = NotifyTypes.AChargePrizeInfoEcho };
        public static Module GetAChargePrize = new Module {module = 7303, notify = NotifyTypes.GetAChargePrizeEcho};
       
        public static Module RenameInfo = new Module {module = 1006,notify = NotifyTypes.RenameInfoEcho};
        public static Module Rename = new Module {module = 1004, notify = NotifyTypes.RenameEcho};
        public static Module RecruitListInfo = new Module {module = 4200, notify = NotifyTypes.RecruitListEcho};
        /// <summary>
        /// MenusInfo bundles GetMenuOpenInfo and PlayerInfo in that order. Both come from the login
        /// group at the top of the class.
        /// </summary>
        public static Module MenusInfo = new Module { module = 10008 , list = new []{ GetMenuOpenInfo , PlayerInfo } , notify = NotifyTypes.MenusInfoEcho};
        public static Module Recruit = new Module {module = 4201, notify = NotifyTypes.RecruitEcho };
        /// <summary>
        /// Id 100008 has one digit more than MenusInfo's 10008, so the two are separate keys.
        /// GetModule(10008) returns MenusInfo, while GetModule(100008) returns this module.
        /// </summary>
        public static Module MembersAwakeInfo = new Module {module = 100008 ,list = new []{CallTeamMembers},notify = NotifyTypes.MembersAwakeInfoEcho};
        /// <summary>
        /// MembersAwakeConfirmInfo (4100) and MembersAwake (4101) assign no notify. Besides their
        /// own ids, they are reachable through the composites 10009 and 10010 declared just below.
        /// </summary>
        public static Module MembersAwakeConfirmInfo = new Module {module = 4100 };
        public static Module MembersAwake = new Module {module = 4101 };
        /// <summary>
        /// The two awake composites list their members in opposite orders. 10009 has PlayerInfo
        /// first and MembersAwakeConfirmInfo second, while 10010 has MembersAwake first and
        /// PlayerInfo second. Code that walks list by index sees these orders exactly as written.
        /// </summary>
        public static Module MembersAwakeConfirmInfoMulti = new Module { module = 10009, list = new[] { PlayerInfo , MembersAwakeConfirmInfo }, notify = NotifyTypes.MembersAwakeConfirmInfoEcho};
        public static Module MembersAwakeMulti = new Module { module = 10010, list = new[] { MembersAwake,PlayerInfo }, notify =  NotifyTypes.MembersAwakeEcho};
        
        
        
        //  BattleData  系統緩存，不直接服務於UI
        public static Module BattleInfo = new Module {module = 9999, notify = NotifyTypes.BattleInfoEcho};
        // Adventure
        public static Module CallAreaData = new Module {module = 3000, notify = NotifyTypes.CallAreaDataEcho};
        public static Module UnlockCloudRange = new Module {module = 3001, notify = NotifyTypes.UnlockCloudRangeEcho };
        public static Module UnlockIsland = new Module {module =  3002 , notify = NotifyTypes.UnlockIslandEcho};
        public static Module CallAreaEventData = new Module {module = 3003 , notify = NotifyTypes.CallAreaEventDataEcho};
        /// <summary>
        /// CallAreaHangUpCopyData, CallAdventureBindData and ReloadAdventureRolesData are assigned
        /// notify values whose names do not end in Echo. This class never reads notify, so the
        /// naming changes nothing in registration or lookup.
        /// </summary>
        public static Module CallAreaHangUpCopyData = new Module {module = 3004 ,notify = NotifyTypes.ShowAreaHangUpCopyPanel};
        /// <summary>
        /// CallAdventureData (3005) has no notify and is a member of both adventure composites
        /// below, together with CallTeamMembers and CallAreaHangUpCopyData.
        /// </summary>
        public static Module CallAdventureData = new Module {module = 3005};

        /// <summary>
        /// CallAdventureBindData and ReloadAdventureRolesData list the same three instances in the
        /// same order. They differ only in id (23005, 23006) and notify, so the id passed to
        /// GetModule decides which notify value comes back with that bundle.
        /// </summary>
        public static Module CallAdventureBindData = new Module {module = 23005, list = new []{ CallTeamMembers , CallAdventureData , CallAreaHangUpCopyData} , notify = NotifyTypes.ShowAdventureMainPanel};
        public static Module ReloadAdventureRolesData = new Module {module = 23006, list = new []{ CallTeamMembers , CallAdventureData , CallAreaHangUpCopyData } , notify = NotifyTypes.ReloadAdventureRolesDataEcho};
        public static Module CallCopyEventData = new Module {module = 3006 , notify =  NotifyTypes.CallCopyEventDataEcho};
        public static Module CompleteCopyEvent = new Module {module = 3007, notify = NotifyTypes.CompleteCopyEventEcho };
        public static Module PickUpAdventureBoxes = new Module {module =  3009, notify = NotifyTypes.PickUpAdventureBoxesEcho};
        public static Module RobIsland = new Module {module = 3010, notify = NotifyTypes.RobIslandEcho};
        public static Module CallAreaIslandInfo = new Module {module = 3011, notify = NotifyTypes.CallAreaIslandInfoEcho};
        public static Module CallIslandGolds = new Module {module = 3013 ,notify = NotifyTypes.CallIslandGoldsEcho};

        //  Packag 
        public static Module CallHeroWeaponInfo = new Module {module = 4005 };
        public static Module UpgradeHeroWeapon = new Module {module = 4006, notify = NotifyTypes.UpgradeHeroWeaponEcho};
        public static Module CallHostWeaponInfo = new Module {module = 4007};
        public static Module UpgradeHostWeapon = new Module {module = 4008 , notify = NotifyTypes.UpgradeHostWeaponEcho};
        public static Module GetHostWeaponsList = new Module {module = 4009};
        public static Module SwitchHostWeapon = new Module {module = 4010, notify = NotifyTypes.SwitchHostWeaponEcho };
        public static Module GetHeroWeaponUpgradeNeedDiamond = new Module {module = 4011, notify = NotifyTypes.GetHeroWeaponUpgradeNeedDiamondEcho};
        /// <summary>
        /// GetPartOfBadgesData (5101) is listed by CallHostWeaponPanelData, CallHeroWeaponPanelData
        /// and MutiRechargePrizeInfo. The last of these is declared far below, which works because
        /// a list entry only needs its field to be initialized earlier in the file.
        /// </summary>
        public static Module GetPartOfBadgesData = new Module { module = 5101};
        /// <summary>
        /// CallHostWeaponPanelData bundles three members in order: GetHostWeaponsList,
        /// CallHostWeaponInfo, then GetPartOfBadgesData.
        /// </summary>
        public static Module CallHostWeaponPanelData = new Module {module = 24001 ,list = new []{ GetHostWeaponsList , CallHostWeaponInfo , GetPartOfBadgesData} ,notify =  NotifyTypes.CallHostWeaponPanelEcho};
        public static Module CallHeroWeaponPanelData = new Module { module = 24002 , list = new []{ CallHeroWeaponInfo, GetPartOfBadgesData } ,notify =  NotifyTypes.CallHeroWeaponPanelEcho };
        public static Module WeaponMembersInfo = new Module { module = 10007, list = new[] { CallTeamMembers }, notify = NotifyTypes.WeaponMembersEcho };
        public static Module StartHeroReincarnation = new Module {module = 4020, notify = NotifyTypes.StartHeroReincarnationEcho};
        public static Module GetHeroReincarnationParam = new Module {module = 4021, notify = NotifyTypes.GetHeroReincarnationParamEcho};
        public static Module StartHeroFusion = new Module {module = 4031, notify = NotifyTypes.StartHeroFusionEcho};
        public static Module GetHeroFusionParam = new Module { module = 4032, notify = NotifyTypes.GetHeroFusionParamEcho };
        //  背包模塊協議
        public static Module InventoryInfo = new Module {module = 5000 , notify = NotifyTypes.InventoryInfoEcho};
        public static Module SellProp = new Module {module =  5001,notify = NotifyTypes.SellPropEcho  };
        public static Module UseProp = new Module {module = 5002, notify = NotifyTypes.UsePropEcho  };
        public static Module SellAllProp = new Module {module = 5003, notify = NotifyTypes.SellAllPropEcho};
        public static Module FoodInfo = new Module {module = 5004, notify = NotifyTypes.FoodInfoEcho};
        /// <summary>
        /// EatFood (10011) wraps UseProp (5002), which is declared a few fields above it in the
        /// same group.
        /// </summary>
        public static Module EatFood = new Module {module = 10011 , list = new []{UseProp}, notify = NotifyTypes.EatFoodEcho};
        public static Module CallBadgePanelData = new Module { module = 5100, notify = NotifyTypes.CallBadgePanelDataEcho};
        public static Module ReceiveWeapon = new Module {module = 5102, notify = NotifyTypes.ReceiveWeaponEcho};
        /// <summary>
        /// ReceiveGhost reuses ReceiveWeaponEcho as its notify while keeping its own id 5103. Two
        /// modules may share a notify value, and only ids must differ.
        /// </summary>
        public static Module ReceiveGhost = new Module {module = 5103, notify = NotifyTypes.ReceiveWeaponEcho};
        // Temple
        public static Module TempleInfo = new Module {module = 4300, notify = NotifyTypes.TempleInfoEcho};
        public static Module TempleMemberInfo = new Module {module = 4301, notify = NotifyTypes.TempleMemberInfoEcho};
        public static Module RecruitTempleMember = new Module {module = 4302, notify = NotifyTypes.RecruitTempleMemberEcho};

        // 圖鑒
        public static Module TuJianInfo = new Module {module = 7650 , notify = NotifyTypes.TuJianEcho};
        public static Module TuJianPrizeInfo = new Module {module = 7651, notify = NotifyTypes.TuJianPrizeInfoEcho};
        public static Module GetTuJianPrize = new Module {module = 7652, notify = NotifyTypes.GetTuJianPrizeEcho};
        
        
        //  注魂
        public static Module ZhuHunInfoModule = new Module {module = 7700};
        public static Module ZhuHunInfoMultiModule = new Module { module = 10017, list = new[] { ZhuHunInfoModule, PlayerInfo}, notify = NotifyTypes.ZhuHunInfoEcho};
        public static Module ZhuHunModule = new Module {module = 7701, notify = NotifyTypes.ZhuHunEcho};
        public static Module CallSecondZhuHunDesc = new Module {module = 7702, notify = NotifyTypes.CallSecondZhuHunDescEcho};
        // 輪回界
        public static Module MetempsychosisList = new Module {module = 4022 , notify = NotifyTypes.MetempsychosisListEcho};
        /// <summary>
        /// FusionHeroList (4030) shares MetempsychosisListEcho with MetempsychosisList (4022) while
        /// remaining a separate dictionary entry.
        /// </summary>
        public static Module FusionHeroList = new Module {module = 4030 , notify = NotifyTypes.MetempsychosisListEcho};
        
        //  好友
        public static Module FriendsList = new Module {module = 5200, notify = NotifyTypes.MyFrinedsInfoEcho};
        public static Module RecmondFriendsList = new Module {module = 5212, notify = NotifyTypes.RecmondFriendsListEcho};
        public static Module SearchFriendsList = new Module {module = 5205, notify = NotifyTypes.SearchFriendsListEcho};
        public static Module EventNoticeList = new Module {module = 5207, notify = NotifyTypes.EventNoticeListEcho};
        public static Module AddFreind = new Module {module = 5206, notify = NotifyTypes.AddFriendEcho};
        public static Module HandleFreindRequest = new Module {module = 5210, notify = NotifyTypes.HandleFreindRequestEcho};
        public static Module PKFreindRequest = new Module {module = 5211, notify = NotifyTypes.PKFreindRequestEcho};
        public static Module ReceiveGift = new Module {module = 5208 ,notify =NotifyTypes.ReceiveGiftEcho };
        public static Module GiftList = new Module {module = 5201, notify = NotifyTypes.GiftListEcho};
        public static Module SendGift = new Module {module =  5202, notify = NotifyTypes.SendGiftEcho};
        /// <summary>
        /// ReturnGift (5213) reuses SendGiftEcho, the same notify value as SendGift (5202).
        /// </summary>
        public static Module ReturnGift = new Module {module = 5213, notify = NotifyTypes.SendGiftEcho};
        public static Module FriendFight = new Module { module = 5203 , notify = NotifyTypes.FriendFightEcho};
        public static Module FriendPKWords = new Module {module = 5216, notify = NotifyTypes.FriendPKWordsEcho};
        public static Module DelFriend = new Module {module = 5204, notify = NotifyTypes.DelFriendEcho};
        public static Module FriendInfo = new Module {module = 10013, list = new []{CallTeamMembers}, notify = NotifyTypes.FriendInfoEcho};
        public static Module FriendSettingInfo = new Module {module = 5214, notify = NotifyTypes.FriendSettingInfoEcho};
        public static Module ChangeFriendSetting = new Module {module = 5215, notify = NotifyTypes.ChangeFriendSettingEcho };
        /// <summary>
        /// FriendListForDel (10014) wraps FriendsList. ChooseFriendList (52001) in the ranking
        /// group wraps the same instance.
        /// </summary>
        public static Module FriendListForDel = new Module {module = 10014, list = new[] { FriendsList }, notify = NotifyTypes.FriendListForDelEcho};
        //  獎勵碼
        public static Module GetActiveCodePrize = new Module {module = 1012, notify = NotifyTypes.GetActiveCodePrizeEcho};
        // 商店商品等
        public static Module ActivityListInfo = new Module {module = 7310, notify = NotifyTypes.ActivityListEcho};
        public static Module CallMallPanelData = new Module {module = 6000 , notify = NotifyTypes.CallMallPanelEcho};
        public static Module BuyItemInMall = new Module {module = 6001, notify = NotifyTypes.BuyItemInMallEcho};
        /// <summary>
        /// BuyDetonatorOrStrength (10051) wraps BuyItemInMall (6001), which is declared just above
        /// it.
        /// </summary>
        public static Module BuyDetonatorOrStrength = new Module { module = 10051 , list = new[] { BuyItemInMall}, notify = NotifyTypes.BuyDetonatorEcho};
        public static Module CallRechargePanelData = new Module { module = 6100, notify = NotifyTypes.CallRechargePanelDataEcho };
        public static Module Recharge = new Module {module = 6101, notify = NotifyTypes.RechargeEcho};
        public static Module MonthVIPInfo = new Module {module = 7200 ,notify = NotifyTypes.MonthVIPEcho};
        public static Module GetMonthVIPDailyPrize = new Module { module = 7201, notify = NotifyTypes.GetMonthVIPDailyPrizeEcho };
        public static Module InnerBoardInfo = new Module {module = 7400, notify = NotifyTypes.InnerBoardInfoEcho};
        public static Module SignInInfo = new Module {module = 7100, notify =  NotifyTypes.SignInInfoEcho};
        /// <summary>
        /// SignInRoleInfo (10015) wraps TempleMemberInfo (4301) from the temple group further up,
        /// so that field must stay above this one.
        /// </summary>
        public static Module SignInRoleInfo = new Module { module = 10015,list = new[] { TempleMemberInfo}, notify = NotifyTypes.OpenSignInRoleWindowEcho};
        public static Module SignIn = new Module {module = 7101 , notify = NotifyTypes.SignInEcho};
        public static Module GetRetroactiveData = new Module {module = 7102, notify =  NotifyTypes.GetRetroactiveDataEcho};
        public static Module StartRetroactive = new Module {module = 7103, notify = NotifyTypes.StartRetroactiveEcho};
        public static Module PropInfo = new Module {module = 5005, notify = NotifyTypes.PropInfoEcho};
        public static Module ResourceItemDetail = new Module {module = 5006, notify = NotifyTypes.ResourceItemDetailEcho};
        public static Module RechargePrizeInfo = new Module {module = 7300};
        /// <summary>
        /// Although this initializer spans several lines, it builds one Module. Its list holds
        /// RechargePrizeInfo, declared just above, and GetPartOfBadgesData from the weapon group,
        /// in that order.
        /// </summary>
        public static Module MutiRechargePrizeInfo = new Module
        {
            module = 10016,
            list = new[] { RechargePrizeInfo, GetPartOfBadgesData},
            notify = NotifyTypes.MutiRechargePrizeInfoEcho
        };
        public static Module GetRechargePrize = new Module {module = 7301, notify = NotifyTypes.GetRechargePrizeEcho};
        public static Module CallCOfCPanelData = new Module { module = 7500, notify = NotifyTypes.CallCOfCpanelEcho};
        /// <summary>
        /// ReceiveCOfCItemReward, ReceiveCOfCReward and ResetCOfCData (7501 to 7503) all carry
        /// RefreshCOfCPanelEcho. Only CallCOfCPanelData has its own notify value.
        /// </summary>
        public static Module ReceiveCOfCItemReward = new Module { module = 7501, notify = NotifyTypes.RefreshCOfCPanelEcho};
        public static Module ReceiveCOfCReward = new Module { module = 7502, notify = NotifyTypes.RefreshCOfCPanelEcho };
        public static Module ResetCOfCData = new Module { module = 7503 , notify = NotifyTypes.RefreshCOfCPanelEcho};
        public static Module CallRatedBattleEntranceData = new Module {module = 7600, notify = NotifyTypes.CallRatedBattleRegisterPanelEcho};
        public static Module CallRatedBattleRankMain = new Module { module = 7601, notify = NotifyTypes.CallRatedBattleRankMainPanelEcho};
        public static Module StartRatedBattle = new Module { module = 7602, notify = NotifyTypes.StartRatedBattleEcho};
        public static Module CallRatedBattleMasterRankData = new Module {module = 7604, notify = NotifyTypes.CallRatedBattleMasterRankPanelEcho};
        public static Module CallRatedBattleHelpData = new Module { module = 7605, notify = NotifyTypes.CallRatedBattleHelpPanelEcho};
        public static Module BuyRateBattleKey = new Module { module = 7606, notify = NotifyTypes.BuyRateBattleKeyEcho};
        /// <summary>
        /// TenMemberModule (12777) wraps Recruit (4201) from the team group, keeping a separate id
        /// from the single Recruit entry.
        /// </summary>
        public static Module TenMemberModule = new Module { module = 12777 , list = new []{ Recruit } , notify = NotifyTypes.TenMemberEcho};
        public static Module CallArtifactTurntableData = new Module { module = 7801 , notify = NotifyTypes.CallArtifactTurntablePanelEcho};
        public static Module StartArtifactTurntable = new Module { module = 7803, notify = NotifyTypes.StartArtifactTurntableEcho};
        /// <summary>
        /// Five turntable modules, 7803 to 7807, share StartArtifactTurntableEcho as their notify.
        /// No field in this class uses id 7802.
        /// </summary>
        public static Module ReceiveArtifactTurntable = new Module {module = 7804, notify = NotifyTypes.StartArtifactTurntableEcho};
        public static Module ExchangeArtifactTurntable = new Module {module = 7805, notify =  NotifyTypes.StartArtifactTurntableEcho};
        public static Module StartArtifactTurntableWithDiamond = new Module {module = 7806
            , notify =  NotifyTypes.StartArtifactTurntableEcho};
        public static Module ReceiveSingleArtifactTurntable = new Module {module = 7807 ,notify= NotifyTypes.StartArtifactTurntableEcho};
        public static Module CallBlackStoreData = new Module {module = 7808, notify = NotifyTypes.CallBlackStorePanelEcho};
        public static Module BugItemInBlackStore = new Module {module = 7809, notify = NotifyTypes.BugItemInBlackStoreEcho};

        // Artifact
        public static Module ArtifactHeroList = new Module {module = 7816 , notify = NotifyTypes.ArtifactHeroListEcho};
        public static Module ArtifactList = new Module {module = 7810 , notify = NotifyTypes.ArtifactListEcho};
        public static Module ArtifactUpgradeInfo = new Module {module = 7813, notify = NotifyTypes.ArtifactUpgradeInfoEcho};
        public static Module ArtifactUpgrade = new Module { module = 7814,notify =NotifyTypes.ArtifactUpgradeEcho  };
        /// <summary>
        /// UnArmedArtifactList (100051) wraps ArtifactList (7810), which is declared above it in
        /// this group.
        /// </summary>
        public static Module UnArmedArtifactList = new Module {module =  100051, list = new[] { ArtifactList },notify = NotifyTypes.UnArmedArtifactListEcho};
        public static Module ArmArtifact = new Module { module = 7815, notify = NotifyTypes.ArmArtifactEcho};
        public static Module TranformArtifact = new Module {module = 7812, notify = NotifyTypes.TranformArtifactEcho};
        public static Module BatchTransformArtifacts = new Module { module = 7811, notify = NotifyTypes.BatchTransformArtifactsEcho};
        
        
        public static Module CallWorkshopData = new Module {module = 7850, notify = NotifyTypes.CallWorkshopPanelEcho};
        /// <summary>
        /// Four workshop modules, 7851 to 7854, share CallWorkshopEveryEcho, while CallWorkshopData
        /// (7850) has its own notify value.
        /// </summary>
        public static Module AddMinerInWorkshop = new Module {module = 7851, notify = NotifyTypes.CallWorkshopEveryEcho};
        public static Module StartExploitationInWorkshop = new Module {module = 7852, notify = NotifyTypes.CallWorkshopEveryEcho};
        public static Module CollectOreInWorkshop = new Module {module = 7853, notify = NotifyTypes.CallWorkshopEveryEcho};
        public static Module UpgradeOreInWorkshop = new Module {module = 7854, notify = NotifyTypes.CallWorkshopEveryEcho};
        
        public static Module CallNewGuyRewardsData = new Module {module = 7870, notify = NotifyTypes.CallNewGuyRewardsPanelDataEcho};
        public static Module ReceiveNewGuyReward = new Module {module = 7871, notify = NotifyTypes.ReceiveNewGuyRewardEcho};
        // 經驗兌換模塊
        public static Module ExchangePlaceInfo = new Module {module = 7880, notify = NotifyTypes.ExchangePlaceInfoEcho};
        public static Module Exchange = new Module {module = 7881, notify =  NotifyTypes.ExchangeEcho};

        // 經驗池
        public static Module ExperiencePoolInfo = new Module { module = 7890, notify = NotifyTypes.ExperiencePoolInfoEcho};
        public static Module ExpImpConfirmInfo = new Module {module = 7891, notify = NotifyTypes.ExpImpConfirmInfoEcho};
        public static Module ExpImport = new Module { module = 7892, notify = NotifyTypes.ExpImportEcho};
        /// <summary>
        /// ImportExpList (128888) and ExportExpList (1488989) both wrap the shared CallTeamMembers
        /// instance. Their ids have more digits than the rest of this group, which the dictionary
        /// allows because it checks only uniqueness.
        /// </summary>
        public static Module ImportExpList = new Module { module = 128888 , list = new []{CallTeamMembers} , notify =NotifyTypes.ImportExpListEcho};
        public static Module ExportExpList = new Module { module = 1488989, list = new[] { CallTeamMembers }, notify = NotifyTypes.ExportExpListEcho };
        public static Module ExpExport = new Module {module = 7893, notify = NotifyTypes.ExpExportEcho};

        // Sign
        public static Module DiamondRechargeInfo = new Module {module = 7304 , notify = NotifyTypes.DiamondRechargeInfoEcho};
        public static Module GetDiamondRechargePrize = new Module {module = 7305 , notify =NotifyTypes.GetDiamondRechargePrizeEcho};
        /// <summary>
        /// ConsumeDiamondInfo (73041) and GetConsumeDiamondPrize (73051) wrap DiamondRechargeInfo
        /// (7304) and GetDiamondRechargePrize (7305). Each composite id differs from its member's
        /// id, so both land in the dictionary.
        /// </summary>
        public static Module ConsumeDiamondInfo = new Module {module = 73041 , list = new []{DiamondRechargeInfo} , notify = NotifyTypes.ConsumeDiamondInfoEcho};
        public static Module GetConsumeDiamondPrize = new Module {module = 73051 , list = new []{GetDiamondRechargePrize},notify = NotifyTypes.GetConsumeDiamondPrizeEcho};

        
        
        
        
        // RankingList
        public static Module ChooseFriendList = new Module {module = 52001 , list = new []{FriendsList} ,notify = NotifyTypes.ChooseFriendListEcho  };
        public static Module ChooseUnionFriend = new Module { module = 8023, notify = NotifyTypes.ChooseUnionListEcho };
        public static Module PowerRankList = new Module { module = 7607, notify = NotifyTypes.PowerRankListEcho};
        public static Module ProgessRankList = new Module { module = 7608, notify = NotifyTypes.ProgessRankListEcho };
        public static Module UnionRankList = new Module { module = 7609, notify = NotifyTypes.UnionRankListEcho};
        // Mail
        public static Module CallReceiveMailPanelData = new Module { module = 5500, notify = NotifyTypes.CallReceiveMailPanelEcho};
        public static Module CallReadWriteMailPanelData = new Module { module = 5501, notify = NotifyTypes.CallReadWriteMailPanelEcho};
        public static Module SendMail = new Module { module = 5502, notify = NotifyTypes.SendMailEcho};
        /// <summary>
        /// DeleteMails and ClearMails (5503, 5504) share DeletedMailsEcho as their notify.
        /// </summary>
        public static Module DeleteMails = new Module { module = 5503, notify = NotifyTypes.DeletedMailsEcho };
        public static Module ClearMails = new Module { module = 5504, notify = NotifyTypes.DeletedMailsEcho };

        // Invitation
        public static Module CallInvitationListData = new Module {module = 5620, notify = NotifyTypes.CallInvitationListPanelEcho};
        public static Module ReceiveInvitation = new Module {module = 5621, notify =  NotifyTypes.ReceiveInvitationEcho};
        public static Module ReceiveInvitationReward = new Module { module = 5622, notify = NotifyTypes.ReceiveInvitationRewardEcho};
        public static Module CallInvitedFirendData = new Module { module = 5623, notify = NotifyTypes.CallInvitedFirendPanelEcho};
                       

                        //  Family
        public static Module FamilyEventModule = new Module { module = 8013, notify = NotifyTypes.FamilyEventEcho};
        public static Module FamilyApplyModule = new Module { module = 8014, notify = NotifyTypes.FamilyApplyEcho};
        /// <summary>
        /// ApprovalFamilyApply (8015) and DenyFamilyApply (8016) share HandleFamilyApplyEcho and
        /// stay separate entries.
        /// </summary>
        public static Module ApprovalFamilyApply = new Module { module = 8015, notify = NotifyTypes.HandleFamilyApplyEcho};
        public static Module DenyFamilyApply = new Module { module = 8016, notify = NotifyTypes.HandleFamilyApplyEcho};
        /// <summary>
        /// CallFamilyPanelData uses id 8000 with notify CallApplyFamilyPanelDataEcho. Registration
        /// and lookup use only the id, so neither the field name nor the notify name affects them.
        /// </summary>
        public static Module CallFamilyPanelData = new Module { module = 8000, notify = NotifyTypes.CallApplyFamilyPanelDataEcho};
        public static Module CallFamilyMainPanelData = new Module { module = 8001 , notify = NotifyTypes.CallFamilyMainPanelDataEcho};
        public static Module ApplyJoinFamily = new Module { module = 8002 , notify = NotifyTypes.ApplyJoinFamilyEcho};
        public static Module SearchFamily = new Module { module = 8003 , notify = NotifyTypes.SearchFamilyEcho};
        public static Module CreateNewFamily = new Module { module = 8004, notify = NotifyTypes.CreateNewFamilyEcho};
        public static Module CallFamilyMembersData = new Module { module = 8005, notify = NotifyTypes.CallFamilyMembersDataEcho};
        public static Module CallFamilyAddFirendData = new Module { module = 8006, notify = NotifyTypes.CallFamilyAddFirendDataEcho};
        public static Module LeaveFamily = new Module { module = 8007, notify = NotifyTypes.LeaveFamilyEcho};
        public static Module CallFamilyMembersManageData = new Module { module = 8008, notify = NotifyTypes.CallFamilyMembersManageDataEcho};
        public static Module EditFamilyMsg = new Module { module = 8009, notify = NotifyTypes.EditFamilyMsgEcho};
        public static Module CallFamilySetSeatData = new Module { module = 8010, notify = NotifyTypes.CallFamilySetSeatDataEcho};
        public static Module SetFamilyViceLeaders = new Module { module = 8011, notify = NotifyTypes.SetFamilyViceLeadersEcho};
        public static Module FireFamilyMember = new Module { module = 8012, notify = NotifyTypes.FireFamilyMemberEcho};
        public static Module FamilySeatsDescData = new Module { module = 8017, notify = NotifyTypes.FamilySeatsDescDataEcho};
        public static Module CallEditFamilyMsgData = new Module { module = 8021 , notify = NotifyTypes.CallEditFamilyMsgDataEcho};
        // Worship
        public static Module WorshipInfo = new Module { module = 8018, notify = NotifyTypes.WorshipInfoEcho};
        public static Module WorshipTypeInfo = new Module { module = 8019 , notify = NotifyTypes.WorshipTypeInfoEcho};
        public static Module Worship = new Module { module = 8020, notify = NotifyTypes.WorshipEcho};
        public static Module GetWorshipPrize = new Module { module = 8022 , notify = NotifyTypes.GetWorshipPrizeEcho};
        // Family Battle Field
        public static Module FamilyBattleFieldInfo = new Module {module = 8101, notify = NotifyTypes.FamilyBattleFieldInfoEcho};
        public static Module FamilyMonsterInfo = new Module {module = 8102, notify = NotifyTypes.FamilyMonsterInfoEcho};
        public static Module FightFamilyMonster = new Module {module = 8103, notify = NotifyTypes.FightFamilyMonsterEcho};
        public static Module GetMonsterPrize = new Module {module = 8105, notify = NotifyTypes.GetMonsterPrizeEcho};
        /// <summary>
        /// FamilyBattleReport (8104) is declared after GetMonsterPrize (8105). Order of declaration
        /// matters only for fields used inside another module's list, and no module in this group
        /// is.
        /// </summary>
        public static Module FamilyBattleReport = new Module {module = 8104, notify = NotifyTypes.FamilyBattleReportEcho};
        // Family Technology
        public static Module FamilyTechnologyList = new Module {module = 8040 , notify = NotifyTypes.FamilyTechnologyListEcho};
        public static Module TechnologyUpInfo = new Module {module = 8041 , notify = NotifyTypes.TechnologyUpInfoEcho};
        public static Module TechnologyUp = new Module {module = 8042 , notify = NotifyTypes.TechnologyUpEcho};
        public static Module MasterTechnologyUpInfo = new Module {module = 8043 , notify= NotifyTypes.MasterTechnologyInfoEcho};
        public static Module MasterTechnologyUp = new Module {module = 8044, notify =  NotifyTypes.MasterTechnologyUpEcho};
        
        //  Family TianTi
        public static Module MatchMenuInfo = new Module { module = 8209 ,notify = NotifyTypes.MatchMenuInfoEcho};
        public static Module TianTiPlayerPartnerInfo = new Module {module = 8205, notify = NotifyTypes.TianTiPlayerPartnerEcho};
        public static Module FamilyStoreInfo = new Module {module = 8030, notify = NotifyTypes.FamilyStoreInfoEcho};
        public static Module BuyFamilyStoreItem = new Module {module = 8032, notify = NotifyTypes.BuyFamilyStoreItemEcho};
        public static Module RefreshFamilyStore = new Module {module = 8031, notify = NotifyTypes.RefreshFamilyStoreEcho};
        public static Module TianTiInfo = new Module { module = 8200, notify = NotifyTypes.TianTiInfoEcho};
        public static Module ChangeTianTiPlayers = new Module {module = 8208 , notify = NotifyTypes.ChangeTianTiPlayersEcho};
        public static Module TianTiFight = new Module {module = 8201, notify = NotifyTypes.TianTiFightEcho};
        public static Module ResetTianTiCdTime = new Module {module = 8202 , notify = NotifyTypes.ResetTianTiCdTimeEcho};
        public static Module ResetTianTiFightTimes = new Module {module = 8203 , notify = NotifyTypes.ResetTianTiFightTimesEcho};
        public static Module TianTiRuleInfo = new Module { module = 8207, notify = NotifyTypes.TianTiRuleInfoEcho};
        public static Module TianTiRankInfo = new Module { module = 8206, notify = NotifyTypes.TianTiRankInfoEcho};
        public static Module TianTiFightReport = new Module { module = 8204,notify = NotifyTypes.TianTiFightReportEcho };
        /// <summary>
        /// TianTiStoreInfo, BuyTianTiStoreItem and RefreshTianTiStore (810421 to 810423) each wrap
        /// one family store module (8030, 8032, 8031) declared earlier in this group.
        /// </summary>
        public static Module TianTiStoreInfo = new Module { module = 810421 ,list = new []{FamilyStoreInfo},notify  =  NotifyTypes.TianTiStoreInfoEcho };
        public static Module BuyTianTiStoreItem = new Module { module = 810422, list = new [] { BuyFamilyStoreItem }, notify = NotifyTypes.BuyTianTiStoreItemEcho};
        public static Module RefreshTianTiStore = new Module { module = 810423 ,list = new []{RefreshFamilyStore},notify = NotifyTypes.RefreshTianTiStoreEcho  };
        // Random Double
        public static Module RandomDouble = new Module {module = 5631, notify = NotifyTypes.RandomDoubleInOneTimeEcho};
        public static Module BuyRandomDouble = new Module {module = 5632, notify = NotifyTypes.BuyRandomDoubleEcho};
        // Share WeiXin
        public static Module ReceiveWeiXinShareRewards = new Module {module = 5600, notify =  NotifyTypes.ReceiveWeiXinShareRewardsEcho};
        public static Module StartShareToWeiXin = new Module {module = 5601, notify =NotifyTypes.StartShareToWeiXinEcho };
        // Recharge Promotion
        public static Module GetContinueRechargePrize = new Module {module = 7307 , notify = NotifyTypes.GetContinueRechargePrizeEcho};
        public static Module ContinueRechargeInfo = new Module {module = 7306 , notify = NotifyTypes.ContinueRechargeInfoEcho};
        public static Module GetTenChanceActivityPrize = new Module {module = 7309 , notify = NotifyTypes.GetTenChanceActivityPrizeEcho};
        public static Module TenChanceActivityInfo = new Module {module = 7308 ,notify =  NotifyTypes.TenChanceActivityInfoEcho};
        // Money Tree
        public static Module MoneyTreeInfo = new Module { module = 8250, notify = NotifyTypes.MoneyTreeEcho};
        public static Module GetMoneyTreeMoneyInfo = new Module { module = 8251, notify = NotifyTypes.GetMoneyTreeMoneyEcho };
        // Answer Question
        public static Module CallAnswerQuestionData = new Module { module = 8301, notify = NotifyTypes.CallAnswerQuestionWindowEcho};
        public static Module StartAnswerQuestion = new Module { module = 8302, notify = NotifyTypes.StartAnswerQuestionEcho};
        // Adventure In milestone
        public static Module CallAdventureInmilestoneData = new Module {module = 8310, notify = NotifyTypes.CallAdventureInmilestonePanelEcho};
        public static Module ReceiveAdventureInmilestoneRewards = new Module {module = 8311, notify = NotifyTypes.ReceiveAdventureInmilestoneRewardsEcho };
        
        /// <summary>
        /// Maps module id to Module and is filled only by the static constructor. It is declared
        /// after every Module field. C# runs static field initializers in textual order before the
        /// static constructor body, so every module already exists when the constructor reads it.
        /// Because the field is private, the public-field scan below skips it.
        /// </summary>
        private static Dictionary<int, Module> protocolMappings = new Dictionary<int, Module>();
        /// <summary>
        /// Runs once, on the first access to any static member of Modules, so GetModule never sees
        /// an unfilled dictionary.
        /// </summary>
        static Modules()
        {
            protocolMappings.Clear();
            var type = typeof (Modules);
            // Static | Public returns only the public static fields, which are the Module fields
            // above. Reflection does not promise declaration order, so when two fields share an
            // id, this code does not fix which of them is kept.
            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var fieldInfo in fields)
            {
                // GetValue(null) reads a static field. Every public static field must hold a
                // non-null Module, because the next line reads module.module without a check.
                var module = fieldInfo.GetValue(null) as Module;
                // Example of a duplicate: if another field also used 2006, whichever of it and
                // MiningBaseData came later in the reflected order would be logged and left out,
                // and GetModule(2006) would return the other one.
                if (protocolMappings.ContainsKey(module.module))
                {
                    UnityEngine.Debug.LogError(string.Format("协议号{0}已经存在啦，检查一下吧",module.module));
                    continue;
                }
                // Add is reached only after the ContainsKey check has failed, so it cannot throw
                // here for a repeated key.
                protocolMappings.Add(module.module, module);
            }
        }
        /// <summary>
        /// 獲取 具體的module
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public static Module GetModule(int moduleId)
        {
            // Uses two dictionary lookups, a check and then an index, and returns the shared
            // Module instance itself, including its list and notify.
            if (protocolMappings.ContainsKey(moduleId))
            {
                return protocolMappings[moduleId];
            }
            // Example: GetModule(2020) finds no entry, since the hidden mine ids stop at 2019, so
            // it logs this warning and returns null. Callers must check for null before reading
            // module, notify or list.
            UnityEngine.Debug.LogWarning("不存在"+ moduleId+"协议号，请检查！");
            return null;
        }
    }
}
