/*
 * Gives every public static string field of NotifyTypes a value equal to its own identifier, so
 * the class serves as a set of string keys without any hand-written literals. A static constructor
 * runs once, before any of these fields is first read from outside the class. It uses reflection
 * to write each field's name into that field, so the declarations below need no initializers.
 * Field names within one class are unique in C#, so no two keys share a value. Renaming a field
 * changes the string it holds at run time.
 */
using System;
using System.Reflection;

namespace Game
{
	/// <summary>
	/// Although the class is not marked static, it declares only static members. Creating an
	/// instance would still run the static constructor first, and the instance would carry no data
	/// of its own.
	/// </summary>
	public class NotifyTypes
	{
		/// <summary>
		/// Because this static constructor is explicit, the runtime runs it exactly once, before
		/// the first access to any static member. Other code therefore never reads one of these
		/// fields while it is still null. Concurrent first accesses block until the body finishes.
		/// If the body throws, every later access to the type raises TypeInitializationException.
		/// </summary>
		static NotifyTypes()
		{
			// Only this type is inspected, so public static string fields declared in a class
			// derived from NotifyTypes would not be set by this loop.
			Type type = typeof(NotifyTypes);
			// Only fields that are both static and public are returned. Private, internal and
			// instance fields, and any static properties, keep whatever value they already had.
			// The array order is not guaranteed, which does no harm because each assignment is
			// independent of the others.
			FieldInfo[] fields = type.GetFields (BindingFlags.Static | BindingFlags.Public);
			// Static field initializers run before this body. A declaration such as `public static
			// string X = "y";` would therefore end up holding "X" once the loop has run.
			for (int i = 0; i < fields.Length; i++) 
			{
				// The null target is what SetValue takes for a static field. The stored text is
				// the bare identifier, for example "Login" and not "NotifyTypes.Login". A const
				// added to the class would also be returned, but SetValue on a literal field
				// throws FieldAccessException. A public static field of an incompatible type
				// rejects a string with ArgumentException. Either exception would fail type
				// initialization.
				fields [i].SetValue (null, fields [i].Name);
			}
		}

		/// <summary>
		/// After initialization this field holds "OpenAChargePrizeWindow". A new key needs only a
		/// bare declaration like this one, because the loop above finds it by reflection.
		/// </summary>
		public static string OpenAChargePrizeWindow;
		public static string AChargePrizeInfoEcho;
		public static string GetAChargePrizeEcho;

		/// <summary>
		/// Blank lines and grouping between declarations only aid reading. They change neither the
		/// values nor what the reflection call returns.
		/// </summary>
		public static string OpenActivityListWindow;
		public static string ActivityListEcho;

        /// <summary>
        /// Ordinal string equality is case sensitive. "monthvipecho" therefore does not equal
        /// MonthVIPEcho, whose value keeps the exact casing "MonthVIPEcho".
        /// </summary>
        public static string MonthVIPEcho;
        public static string OpenMonthVIPWindow;
        public static string GetMonthVIPDailyPrizeEcho;

        public static string SignInInfoEcho;
        public static string OpenSignInWindow;
        public static string SignInEcho;

        public static string OpenPropWindow;

        public static string OpenResourceItemWindow;

        public static string PropInfoEcho;

        public static string OpenRechargePrizeWindow;
        /// <summary>
        /// The value copies the identifier character for character, so this field holds
        /// "MutiRechargePrizeInfoEcho". A literal compared with it must use exactly these
        /// characters.
        /// </summary>
        public static string MutiRechargePrizeInfoEcho;
        public static string GetRechargePrizeEcho;
        public static string RechargeCompleted;

        public static string OpenInnerBoardWindow;
        public static string InnerBoardInfoEcho;

        public static string CallNewGuyRewardsPanelData;
        public static string CallNewGuyRewardsPanelDataEcho;
        public static string ReceiveNewGuyRewardEcho;

        /// <summary>
        /// GetRetroactiveData ("GetRetroactiveData") is a prefix of GetRetroactiveDataEcho
        /// ("GetRetroactiveDataEcho"). A StartsWith test on the shorter key would also match the
        /// longer one, so only whole-string equality tells them apart.
        /// </summary>
        public static string GetRetroactiveData;
        public static string GetRetroactiveDataEcho;
        public static string StartRetroactiveEcho;
        public static string CallInvitationListPanel;
        public static string CallInvitationListPanelEcho;
        public static string CallInvitedFirendPanel;
        public static string CallInvitedFirendPanelEcho;
        public static string ReceiveInvitationEcho;
        public static string ReceiveInvitationRewardEcho;
        /// <summary>
        /// The same prefix relation holds here: "StartShareToWeiXin" is the first 18 characters of
        /// "StartShareToWeiXinEcho".
        /// </summary>
        public static string StartShareToWeiXin;
        public static string StartShareToWeiXinEcho;


		public static string ResourceItemDetailEcho;

        public static string OpenTenChanceActivityWindow;
        public static string GetTenChanceActivityPrizeEcho;
        public static string TenChanceActivityInfoEcho;

        public static string CallAnswerQuestionWindow;
        public static string CallAnswerQuestionWindowEcho;
        public static string StartAnswerQuestionEcho;

        /// <summary>
        /// These fields are not readonly. An assignment elsewhere in the program would replace the
        /// name-derived value, because the static constructor sets each field only once.
        /// </summary>
        public static string CallAdventureInmilestonePanel;
        public static string CallAdventureInmilestonePanelEcho;
        public static string ReceiveAdventureInmilestoneRewardsEcho;
        public static string CallAdventureData;
        public static string ShowAdventureMainPanel;
        public static string HideAdventureMainPanel;
        public static string PopOneAdventureReport;
        public static string PickUpAdventureBoxes;
        public static string PickUpAdventureBoxesEcho;
        public static string CompleteCopyEvent;
        public static string CompleteCopyEventEcho;
        public static string ShowAdventureWorld;
        public static string HideAdventureWorld;
        public static string ReloadAdventureRolesData;
        public static string ReloadAdventureRolesDataEcho;

		/// <summary>
		/// Reading just CallAreaData from another class initializes every public static field of
		/// NotifyTypes at the same moment. The constructor's loop covers them all and not only the
		/// field being read.
		/// </summary>
		public static string CallAreaData;
		public static string CallAreaDataEcho;
		public static string DestroyAreaSceneCtrl;
		public static string UnlockCloudRange;
        public static string UnlockCloudRangeEcho;
        public static string UnlockIsland;
        public static string UnlockIslandEcho;
		public static string ShowAreaFontNoticePanel;
		public static string HideAreaFontNoticePanel;
		public static string CallIslandGolds;
		public static string CallIslandGoldsEcho;
		public static string CallAreaIslandInfo;
		public static string CallAreaIslandInfoEcho;
		public static string ShowAreaIslandInfoPanel;
		public static string HideAreaIslandInfoPanel;
		public static string RobIsland;
		public static string RobIslandEcho;
		public static string CallAreaHangUpCopyData;
		public static string ShowAreaHangUpCopyPanel;
		public static string HideAreaHangUpCopyPanel;
		public static string MakeAreaWorldMove;
		public static string ShowAreaWorld;
		public static string HideAreaWorld;
		public static string SetAreaHangUpCopyPanelActive;

        /// <summary>
        /// Reflection cost is paid only during the one constructor run. Every later read of
        /// CallArtifactTurntablePanel or any other key is an ordinary static field load.
        /// </summary>
        public static string CallArtifactTurntablePanel;
        public static string CallArtifactTurntablePanelEcho;
        public static string StartArtifactTurntableEcho;

		public static string CallBlackStorePanel;
		public static string CallBlackStorePanelEcho;
		public static string ShowBlackStoreItemInfoPanel;
		public static string BugItemInBlackStoreEcho;

        /// <summary>
        /// Renaming OpenArtifactListWindow changes its run-time string to the new identifier.
        /// References to the field follow the rename, but a copy of the old text kept as a literal
        /// or in saved data would no longer match.
        /// </summary>
        public static string OpenArtifactHeroListWindow;
        public static string ArtifactHeroListEcho;
        public static string OpenUnArmedArtifactListWindow;
        public static string UnArmedArtifactListEcho;
        public static string ArmArtifactEcho;
        public static string OpenArtifactUpgradeWindow;
        public static string ArtifactUpgradeInfoEcho;
        public static string ArtifactUpgradeEcho;
        public static string OpenArtifactListWindow;
        public static string ArtifactListEcho;
        public static string TranformArtifactEcho;
        public static string BatchTransformArtifactsEcho;

        public static string CallBadgePanelData;
        public static string CallBadgePanelDataEcho;
        public static string BatchFireInfoEcho;
        public static string OpenBatchFireWindow;
        public static string BatchFireEcho;

		/// <summary>
		/// Since each value equals its field's name, nameof(NotifyTypes.OpenBattleWindow) yields
		/// the same text, "OpenBattleWindow", at compile time. That makes nameof usable where a
		/// constant is required, such as a switch case label; the field itself is not a constant.
		/// </summary>
		public static string BattleInfoEcho;
		public static string OpenBattleInfoWindow;
		public static string OpenBattleWindow;
        public static string OpenBattleInfoEffectWindow;
		public static string OpenPKBattleWindow;
        public static string OpenRevengePKBattleWindow;

        public static string OpenConsumeDiamondWindow;
        public static string ConsumeDiamondInfoEcho;
        public static string GetConsumeDiamondPrizeEcho;

        public static string OpenContinueRechargeWindow;
        public static string ContinueRechargeInfoEcho;
        public static string GetContinueRechargePrizeEcho;

        public static string OpenDiamondRechargeWindow;
        public static string DiamondRechargeInfoEcho;
        public static string GetDiamondRechargePrizeEcho;

        public static string DuiWuEditInfoEcho;
        public static string OpenDuiWuEditWindow;
        public static string ShangZhenEcho;
        /// <summary>
        /// ShangZhen is declared after ShangZhenEcho yet still gets "ShangZhen". Declaration order
        /// has no bearing on any value.
        /// </summary>
        public static string ShangZhen;
        public static string XiaZhenEcho;
        public static string XiaZhen;
        public static string SiteEditEcho;
        public static string SiteEdit;
        public static string OrderSitesEcho;
        public static string OpenTeamListEdit;
        public static string OnSingleUpShow;
        public static string BackBtnGuideCallback;

		public static string CallAreaEventData;
		public static string CallAreaEventDataEcho;

		public static string CallCopyEventData;
		public static string CallCopyEventDataEcho;

		public static string CallMiningEventDataEcho;

		public static string HideEventPanels;

		public static string DealEventsResult;
		public static string PopEventResult;
		public static string EventViewClosed;

		public static string OpenExchangePlaceWindow;
		public static string ExchangePlaceInfoEcho;
		public static string ExchangeEcho;

		public static string OpenExperiencePoolWindow;
		public static string ExperiencePoolInfoEcho;

		public static string OpenExpImpConfirmWindow;
		public static string ExpImpConfirmInfoEcho;
		public static string ExpImportEcho;
		public static string ExpExportEcho;

		public static string OpenImportExpList;
		public static string ImportExpListEcho;

		public static string ExportExpListEcho;
		public static string OpenExportExpList;

		public static string OpenPKWinnerWindow;

        /// <summary>
        /// Only declared identifiers exist as keys. Referring to an undeclared name fails at
        /// compile time instead of producing a wrong string at run time.
        /// </summary>
        public static string CallFamilyPanelData;
        public static string CallApplyFamilyPanelDataEcho;
        public static string CreateNewFamily;
        public static string CreateNewFamilyEcho;
        public static string ShowSearchFamilyPanel;
        public static string SearchFamily;
        public static string SearchFamilyEcho; 


        public static string CallFamilyMainPanelDataEcho;

		public static string CallFamilyMembersData;
		public static string CallFamilyMembersDataEcho;

		public static string CallFamilyMembersManageData;
		public static string CallFamilyMembersManageDataEcho;

		public static string CallFamilySetSeatData;
		public static string CallFamilySetSeatDataEcho;

		/// <summary>
		/// A single field without a paired Echo or Open variant is handled exactly like the others
		/// and holds "FamilySetSeatItemCheckAction".
		/// </summary>
		public static string FamilySetSeatItemCheckAction;

		public static string FamilyEventEcho;
		public static string FamilyApplyEcho;
		public static string OpenFamilyEventWindow;
		public static string HandleFamilyApplyEcho;

		public static string CallFamilyAddFirendData;
		public static string CallFamilyAddFirendDataEcho;

		public static string ApplyJoinFamily;
		public static string ApplyJoinFamilyEcho;

		public static string OpenWorshipWindow;
		public static string WorshipInfoEcho;
		public static string WorshipTypeInfoEcho;
		public static string WorshipEcho;
		public static string GetWorshipPrizeEcho;
		public static string OpenWorshipTypeWindow;

		public static string LeaveFamilyEcho;
		public static string SetFamilyViceLeadersEcho;
		public static string FireFamilyMemberEcho;

		public static string CallEditFamilyMsgData;
		public static string CallEditFamilyMsgDataEcho;
		public static string EditFamilyMsgEcho;

		public static string FamilySeatsDescDataEcho;

		public static string OpenFamilyBattleFieldWindow;
		public static string FamilyBattleFieldInfoEcho;

        public static string OpenFamilyMonsterWindow;
        public static string FamilyMonsterInfoEcho;
        public static string FightFamilyMonsterEcho;
        public static string GetMonsterPrizeEcho;

        public static string OpenFamilyBattleReportWindow;
        public static string FamilyBattleReportEcho;

		public static string OpenFamilyTechnologyList;
		public static string FamilyTechnologyListEcho;
		public static string OpenFamilyTechnologyUp;
		public static string TechnologyUpInfoEcho;
		public static string OpenMasterTechnology;
		public static string MasterTechnologyInfoEcho;
		public static string TechnologyUpEcho;
		public static string MasterTechnologyUpEcho;

		public static string OpenFamilyStore;
		public static string FamilyStoreInfoEcho;
		public static string BuyFamilyStoreItemEcho;
		public static string RefreshFamilyStoreEcho;



		public static string OpenFightWordsWindow;
		public static string FightWordsInfoEcho;
		public static string ChangeFightWordsEcho;

		public static string FireInfoEcho;
		public static string OpenFireWindow;
		public static string SingleFireEcho;

		public static string FoodInfoEcho;
		public static string OpenFoodWindow;
		public static string EatFoodEcho;

		public static string ChooseFriendListEcho;
		public static string ChooseUnionListEcho;
		public static string OpenChoosePlayerWin;
		public static string OnPlayerChoose;

		/// <summary>
		/// OpenFriendsWindow and OpenFriendsWindowEcho hold different strings ("OpenFriendsWindow"
		/// and "OpenFriendsWindowEcho") even though the second extends the first.
		/// </summary>
		public static string OpenFriendsWindow;
		public static string OpenFriendsWindowEcho;
		public static string MyFrinedsInfoEcho;
		public static string RecmondFriendsListEcho;
		public static string SearchFriendsListEcho;
		public static string EventNoticeListEcho;
		public static string AddFriendEcho;
		public static string HandleFreindRequestEcho;
		public static string PKFreindRequestEcho;
		public static string ReceiveGiftEcho;
		public static string OpenGiftListWindow;
		public static string GiftListEcho;
		public static string SendGiftEcho;
		public static string FriendFightEcho;
		public static string FriendPKWordsEcho;
		public static string DelFriendEcho;
		public static string FriendInfoEcho;
		public static string OpenFriendInfoWindow;
		public static string OpenStrangerFriendInfoWindow;
		public static string FriendSettingInfoEcho;
		public static string ChangeFriendSettingEcho;
		public static string OpenDelFriendsWindow;
		public static string FriendListForDelEcho;


		public static string OpenInventoryWindow;
		public static string InventoryInfoEcho;
		public static string OpenSellConfirmWindow;
		public static string SellPropEcho;
		public static string UsePropEcho;
		public static string SellAllPropEcho;

		/// <summary>
		/// Short single-word keys such as Login carry no group prefix. "Login" can therefore only
		/// be told apart from other keys by its full text.
		/// </summary>
		public static string Login;
		public static string LoginEcho;
		public static string OpenLoginWindow;


		public static string EnterGame;

		public static string CreateRoleEcho;

		public static string HideLoadingPanel;

		public static string CallInlineInfo;
		public static string CallInlineInfoEcho;

		public static string ShowInlineNoticePanel;

        public static string RefreshCurrentScene;

		/// <summary>
		/// OnLoginOut holds "OnLoginOut" and has no relation to OnAnySdkLoginOut
		/// ("OnAnySdkLoginOut") beyond the shared characters, because values come only from names.
		/// </summary>
		public static string OnLoginOut;

        public static string CallReceiveMailPanel;
        public static string CallReceiveMailPanelEcho;


        public static string ShowReadWriteMailPanel;
        public static string ReadWriteMailPanelHided;
        public static string CallReadWriteMailPanel;
        public static string CallReadWriteMailPanelEcho;
        public static string SendMailEcho;

        public static string DeleteMails;
        public static string DeletedMailsEcho;

        public static string AlertMsgEcho;
        public static string PopMsgEcho;
        public static string OpenSimplePrizeWindow;
        public static string OpenPrizeWindow;
        public static string OpenMarqueeWindow;
        public static string OpenPromptWindow;

		public static string HeartBeatModuleEcho;
        public static string EnableFunctionEcho;

		public static string GetActiveCodePrizeEcho;

		public static string LevelUpInfoEcho;

		public static string RenameInfoEcho;
		public static string RenameEcho;

		public static string RandomDoubleInOneTimeEcho;
		public static string BuyRandomDoubleEcho;

        /// <summary>
        /// DoubeProduceOn and DoubeProduceOff differ only in their final characters, "On" against
        /// "Off". Equality checks still separate them, while a check on their common prefix would
        /// not.
        /// </summary>
        public static string DoubeProduceOn;
        public static string DoubeProduceOff;

        public static string SendAdvParams;

		public static string CallMallPanel;
		public static string CallMallPanelEcho;
		public static string CallItemInfoPanel;

		public static string CallCOfCpanel;
		public static string CallCOfCpanelEcho;
		public static string RefreshCOfCPanelEcho;

		public static string BuyItemInMallEcho;

		/// <summary>
		/// The trailing digit is part of the identifier, so OpenMemberDetailWindow2 holds
		/// "OpenMemberDetailWindow2". That value is distinct from "OpenMemberDetailWindow", of
		/// which it is an extension.
		/// </summary>
		public static string MemberDetailEcho;
		public static string OpenMemberDetailWindow;
        public static string OpenMemberDetailWindow2;
        public static string OpenTempleMemberWindow;
        public static string OpenMemberDetailWindowLocal;
		public static string OpenFriendMemberDetailWindow;
		public static string TempleMemberInfoEcho;
		public static string RecruitTempleMemberEcho;
        public static string OpenSignInRoleWindow;
        public static string OpenSignInRoleWindowEcho;
        public static string OpenTeamEditRoleWindow;
        public static string OpenHeroDetailWindow;

		public static string RequestMemberDataEcho;
        public static string RecruitEcho;
        public static string OpenRecruitResultWindow;
        public static string OnRecruitDetailShow;

		public static string OpenMembersAwakeWindow;
		public static string MembersAwakeInfoEcho;
		public static string OpenMembersAwakeConfirmWindow;
		public static string MembersAwakeConfirmInfoEcho;
		public static string MembersAwakeEcho;

		public static string MenusInfoEcho;
		public static string OpenMenusWindow;

        /// <summary>
        /// TabChanged is declared like the others and is set only by the reflection loop; no
        /// initializer or other line in this class touches it.
        /// </summary>
        public static string TabChanged;

		public static string MiningEcho;
		public static string OpenMiningWindow;

		public static string CallMiningData;
		public static string CallMiningDataEcho;
		public static string DestroyMiningSceneCtrl;

        public static string StartDigInMining;
        public static string StartDigInMiningEcho;
        public static string HarvestOreInMining;
        public static string HarvestOreInMiningEcho;
        public static string StartAddTileListData;
        public static string BackToFocusInMining;
        public static string GoToFocusInMining;
        public static string MiningBaseData;
        public static string MiningBaseDataEcho;
		public static string AccelerationDigInMining;
		public static string AccelerationDigInMiningEcho;
		public static string CancelDigInMining;
		public static string CancelDigInMiningEcho;
        public static string ChangeMiningInfo;

        public static string ShowMapInMining;
        public static string HideMapInMining;

		public static string ChangeBackToNormalView;

        /// <summary>
        /// ResetMining and ResetMiningEcho come from the same loop, so both are assigned in the
        /// same single run regardless of which is read first.
        /// </summary>
        public static string ResetMining;
		public static string ResetMiningEcho;

		public static string CallMiningEventData;
		public static string CompleteMiningEvent;
		public static string CompleteMiningEventEcho;

		public static string ShowMiningWorld;
		public static string HideMiningWorld;

        public static string FriedGranite;
        public static string FriedGraniteEcho;
        public static string MiningDigToolsTimeout;
		public static string LoopEventNodes;




		public static string OpenBuyDetonatorWindow;
		public static string BuyDetonatorInfoEcho;
		public static string BuyStrengthInfoEcho;
		public static string FillStrengthInfoEcho;
		public static string FillStrengthEcho;
		public static string BuyDetonatorEcho;
		public static string BuyStrengthEcho;
		public static string OpenBuyStrengthWindow;
        public static string RefightToBoss;
        public static string RefightToBossEcho;
        public static string CallTilesDataSaveAsCache;
        public static string CallTilesDataSaveAsCacheEcho;
        public static string CallDigQueueData;
        public static string CallDigQueueDataEcho;
        public static string ClearTilesDataCache;
        public static string FillToCachesFromTileMapping;

        /// <summary>
        /// Any key added in this group, as elsewhere, must stay a public static field of type
        /// string (or object). A static property of the same name would be skipped and left null.
        /// </summary>
        public static string CallHiddenMineGamePanel;
        public static string CallHiddenMineGamePanelEcho;
        public static string StartHiddenMineGame;
        public static string ReceiveHiddenMineGameRewardsEcho;
        public static string HiddenMineGameOverEcho;

        public static string MoneyTreeEcho;
        public static string OpenMoneyTree;
        public static string UpdateMoneyTree;
        public static string GetMoneyTreeMoneyEcho;

		public static string PlayerInfoEcho;
		public static string PlayerInfoRefresh;
		public static string OpenPlayerStateWindow;
		public static string ResourceChange;
		public static string ProductStateChange;
		public static string GetMenuOpenInfo;
		public static string GetMenuOpenInfoEcho;



		public static string ResourceChangeSpeed;

		public static string SendReincarnationHero;
		public static string SendFusionHero;

		public static string ShowHeroReincarnationPanel;
		public static string OpenMetempsychosisList;
		public static string MetempsychosisListEcho;
		public static string StartHeroReincarnation;
		public static string StartHeroReincarnationEcho;
		public static string GetHeroReincarnationParam;
		public static string GetHeroReincarnationParamEcho;


		public static string ShowHeroFusionPanel;
		public static string StartHeroFusion;
		public static string StartHeroFusionEcho;
		public static string GetHeroFusionParam;
		public static string GetHeroFusionParamEcho;
		public static string OpenFusionHeroList;

		/// <summary>
		/// Each value's length equals its identifier's length. For example, PowerRankListEcho holds
		/// a 17-character string.
		/// </summary>
		public static string PowerRankListEcho;
		public static string ProgessRankListEcho;
		public static string UnionRankListEcho;
		public static string OpenRankWindow;
		
		public static string CallRatedBattleEntranceData;
		public static string CallRatedBattleRegisterPanel;
		public static string CallRatedBattleRegisterPanelEcho;
		public static string CallRatedBattleRankMainPanel;
		public static string CallRatedBattleRankMainPanelEcho;
		public static string CallRatedBattleMasterRankPanel;
		public static string CallRatedBattleMasterRankPanelEcho;
		public static string CallRatedBattleHelpPanel;
		public static string CallRatedBattleHelpPanelEcho;
		public static string StartRatedBattle;
		public static string StartRatedBattleEcho;
		public static string BuyRateBattleKey;
		public static string BuyRateBattleKeyEcho;
		public static string ResetRateBattle;
		
		public static string CallRechargePanelData;
		public static string CallRechargePanelDataEcho;
		public static string Recharge;
        public static string RechargeEcho;

        public static string RecruitListEcho;
        public static string OpenRecruitListWindow;

        public static string OpenResourceWindow;
        public static string ResourceViewInfoEcho;

        /// <summary>
        /// SceneManagerNotify holds "SceneManagerNotify". The values carry no information beyond
        /// the identifier text itself.
        /// </summary>
        public static string SceneManagerNotify;
        public static string ShowInitStoryPanel;
        public static string HideInitStoryPanel;
        public static string ShowChooseRolePanel;
        public static string HideChooseRolePanel;
        public static string ShowConfirmChosedRolePanel;
        public static string HideConfirmChosedRolePanel;
        public static string ShowStoryPanel;
        public static string HideStoryPanel;

        public static string CallFirstStory;
        public static string FirstStoryEndInputName;

		public static string OpenTeamMembersWindow;
		public static string CallTeamMembersEcho;
		public static string RequestPopertyEcho;

		public static string TempleInfoEcho;
		public static string OpenTempleWindow;

		public static string TenMemberEcho;
		public static string OpenTenMemberWindow;

		public static string TencentLogin;
		public static string TencentLoginEcho;

        public static string WeiXinLogin;
		public static string WeiXinSendLinkContent;

		/// <summary>
		/// Identifiers that contain digits keep them, so I4Init holds "I4Init" and I4Logout holds
		/// "I4Logout".
		/// </summary>
		public static string I4Init;
		public static string I4Login;
		public static string I4Logout;

		public static string AnySDKLogin;
		public static string AnySDKLoginEcho;
		public static string UCLogin;
		public static string UCLogout;

		public static string ReceiveWeiXinShareRewards;
		public static string ReceiveWeiXinShareRewardsEcho;

		public static string OnAnySdkLoginOut;

		public static string TalkingDataGAStart;
		public static string TalkingDataGAEnd;
		/// <summary>
		/// Runs of capital letters are preserved as written, so this field holds "TDGAAccountSets"
		/// with no change of case.
		/// </summary>
		public static string TDGAAccountSets;

		public static string OtherLoginEcho;

		public static string VivoLogin;
		public static string HuaWeiLogin;
		public static string GooglePlayLogin;

		public static string OpenTianTiWindow;
		public static string TianTiInfoEcho;
		public static string ChangeTianTiPlayersEcho;
		public static string TianTiFightEcho;
		public static string ResetTianTiCdTimeEcho;
		public static string ResetTianTiFightTimesEcho;

		public static string TianTiRuleInfoEcho;
		public static string TianTiRankInfoEcho;
		public static string TianTiFightReportEcho;

		public static string OpenTianTiRankWindow;
		public static string OpenTianTiRuleWindow;

		public static string OpenMatchMenuWindow;
		public static string MatchMenuInfoEcho;

		public static string OpenTianTiFightReportWindow;

		public static string TianTiStoreInfoEcho;
		public static string OpenTianTiStore;
		public static string BuyTianTiStoreItemEcho;
		public static string RefreshTianTiStoreEcho;


		public static string OpenTianTiPlayerPartner;
		public static string TianTiPlayerPartnerEcho;
        
		/// <summary>
		/// Fields declared after an irregular gap of blank lines, as here, are found by the same
		/// reflection call and set like the rest.
		/// </summary>
		public static string TuJianEcho;
		public static string OpenTuJianWindow;

		public static string TuJianPrizeInfoEcho;
		public static string GetTuJianPrizeEcho;

		public static string CallHostWeaponPanel;
		public static string CallHostWeaponPanelEcho;
		public static string WeaponMembersEcho;

		public static string RefreshSelectedMember;
		public static string OpenWeaponMembers;
		public static string SwitchHostWeapon;
		public static string SwitchHostWeaponEcho;
        /// <summary>
        /// UpgradeHostWeapon and UpgradeHeroWeapon differ by only two letters. Case-sensitive,
        /// whole-string comparison still keeps their values "UpgradeHostWeapon" and
        /// "UpgradeHeroWeapon" apart.
        /// </summary>
        public static string UpgradeHostWeapon;
        public static string UpgradeHostWeaponEcho;
        public static string ShowHostWeaponUpgradeConfirm;
        public static string HideHostWeaponUpgradeConfirm;

        public static string CallHeroWeaponPanel;
        public static string CallHeroWeaponPanelEcho;
        public static string UpgradeHeroWeapon;
        public static string UpgradeHeroWeaponEcho;
        public static string GetHeroWeaponUpgradeNeedDiamond;
        public static string GetHeroWeaponUpgradeNeedDiamondEcho;

		public static string ReceiveWeapon;
		public static string ReceiveGhost;
		public static string ReceiveWeaponEcho;

		public static string CallWorkshopPanel;
		public static string CallWorkshopPanelEcho;
		public static string CallWorkshopUpdatePanelEcho;
		public static string CallWorkshopBuyIdlePanelEcho;
		public static string CallWorkshopEveryEcho;

        /// <summary>
        /// New keys are added by appending declarations like these. There is no separate list to
        /// update, because the static constructor discovers every public static field when the type
        /// is first used.
        /// </summary>
        public static string ZhuHunInfoEcho;
        public static string OpenZhuHunWindow;
        public static string ZhuHunEcho;
        public static string CallSecondZhuHunDescEcho;
	}
}
