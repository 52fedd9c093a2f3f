/*
 * Shows one row of the friend picker from the FriendChooseModel.Friend the list passes in through
 * OnSetItemData. It shows name, power, league badge and avatar, and clicking the avatar broadcasts
 * a request for the friend info window. Its button slides the picker out and only then broadcasts
 * the chosen friend.
 */
using UnityEngine;
using Game;
using Newtonsoft.Json.Linq;
using System.Linq;

public class FriendChooseItem : BaseListItem
{
	[HideInInspector]
	public Game.FriendChooseModel.Friend data;

	[HideInInspector]
	public FriendChooseCtrl mainCtrl;

	UI2DSprite roleSprite;
	
	UILabel powerLabel;

	UILabel rankLabel;

	UILabel nameLabel;

	UISprite jingJiSprite;

	UILabel jingJiLabel;

	UIButton button;
	
	private void Awake()
	{
		// Takes the controller's static instance at wake time, so the picker window must already
		// exist when rows are created.
		mainCtrl = CtrlBase<FriendChooseModel, FriendChooseCtrl>.ctrl;
		button = NGUIUtility.GetChildComponent<UIButton>(gameObject,"Button");
        roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "RoleSprite");
        nameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
        powerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "PowerLabel");
        rankLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
        jingJiSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "JingJiSprite");
		jingJiLabel = NGUIUtility.GetChildComponent<UILabel>(jingJiSprite.gameObject, "JingJiLabel");
        EventDelegate.Set(button.onClick, OnButtonClick);
		UIEventListener.Get (roleSprite.gameObject).onClick = OnRoleClick;
	}
	
	private void Update()
	{
	}

	public void UpdateData(object friend)
	{
		this.data = (Game.FriendChooseModel.Friend)friend;
	}

	public void RefreshView()
	{
		nameLabel.text = data.sNickName;
		powerLabel.text = data.lFightingPOwer.ToString();
		// The badge is switched back on first because an earlier refresh with league 0 may have
		// hidden it.
		if(!jingJiSprite.gameObject.activeSelf) {
			jingJiSprite.gameObject.SetActive(true);
		}
		if(data.leagueType != 0) {
			// A non-zero league takes its title and badge sprite from the Mapping XML, keyed by
			// the league number.
			rankLabel.text = Mapping.GetMapping(Mapping.XmlFile.Mapping, "Leagues/League", ((int)data.leagueType).ToString(), true).InnerText;
			jingJiSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", ((int)data.leagueType).ToString(), true).Attributes["spriteName"].Value;
			jingJiLabel.text = string.Empty;
			// For Master, each digit of the absolute rank gets an "r" prefix, e.g. 305 becomes
			// r3r0r5.
			if(data.leagueType == LeagueType.Master) {
				int intLeagueRank = Mathf.Abs(data.iLeagueRank);
				string text = intLeagueRank.ToString().ToCharArray().Aggregate(string.Empty, (current, charText) => current + "r" + charText);
				jingJiLabel.text = text;
			}
		}else {
			rankLabel.text = string.Empty;
			jingJiSprite.gameObject.SetActive(false);
		}

		Statics.Set2DSpriteToUI2DSprite(roleSprite, data.sIconId, new Vector3(2,2,1), 6, 0, 32);
	}

	public override void OnSetItemData (int index, object obj)
	{
		base.OnSetItemData (index, obj);
		UpdateData (obj);
		RefreshView ();
	}

	void OnRoleClick(GameObject go)
	{
		Messenger.Broadcast<string,string>(Game.NotifyTypes.OpenFriendInfoWindow, data.sFriendId, string.Empty);
	}

	void OnButtonClick()
	{
		// The broadcast waits until the slide-out finishes and always tags the choice with
		// Tabs.Friend.
		mainCtrl.SlideOut(() => {
			Messenger.Broadcast<Game.FriendChooseModel.Friend,Game.FriendChooseModel.Tabs>(Game.NotifyTypes.OnPlayerChoose, 
			                                                                               data, 
			                                                                               Game.FriendChooseModel.Tabs.Friend);
		});
	}
}
