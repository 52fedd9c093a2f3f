/*
 * Shows one row of the delete-friend list. The list passes each row a DelFriendsModel.Friend
 * through OnSetItemData, which fills in name, power, league badge and avatar. Clicking the avatar
 * broadcasts a request to open that friend's info window. The delete button asks for confirmation
 * and only then posts the removal.
 */
using UnityEngine;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class DelFriend : BaseListItem
	{
		public DelFriendsModel.Friend data;
		
		UILabel rankLabel;
		
		UILabel powerLabel;
		
		UILabel nameLabel;
		
		UI2DSprite roleSprite;
		
		UIButton delButton;

		UISprite jingJiSprite;

		UILabel jingJiLabel;

		private void Awake()
		{
			delButton = NGUIUtility.GetChildComponent<UIButton>(gameObject,"DelButton");
			roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "RoleSprite");
			nameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
			powerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "PowerLabel");
			rankLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
			jingJiSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "JingJiSprite");
			jingJiLabel = NGUIUtility.GetChildComponent<UILabel>(jingJiSprite.gameObject, "JingJiLabel");

			// Set replaces any existing click handlers rather than adding another.
			EventDelegate.Set(delButton.onClick, OnDelClick);
			UIEventListener.Get(roleSprite.gameObject).onClick = OnRoleClick;
		}
		
		private void Update()
		{
		}
		
		private void RefreshView(object fri, int index)
		{
			this.data = (DelFriendsModel.Friend)fri;

			nameLabel.text = data.sNickName;
			powerLabel.text = data.lFightingPOwer.ToString();
			// The badge is switched back on first because an earlier refresh with league 0 may
			// have hidden it.
			if(!jingJiSprite.gameObject.activeSelf) {
				jingJiSprite.gameObject.SetActive(true);
			}
			// A non-zero league takes its title text and badge sprite from the Mapping XML, keyed
			// by the league number.
			if(data.leagueType != 0) {
				rankLabel.text = Mapping.GetMapping(Mapping.XmlFile.Mapping, "Leagues/League", ((int)data.leagueType).ToString(), true).InnerText;
				jingJiSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", ((int)data.leagueType).ToString(), true).Attributes["spriteName"].Value;
				jingJiLabel.text = string.Empty;
				// Only Master shows a rank: each digit of the absolute value gets an "r" prefix,
				// e.g. -12 becomes 12 and then the text r1r2.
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


		void OnDelClick()
		{
            DelFriendsCtrl ctrl = DelFriendsCtrl.ctrl;
            // Records this row on DelFriendsCtrl's model; the delete request with the friend id is
            // posted only if the confirm callback runs.
            ctrl.model.selectedFriend = this;
			ConfirmCtrl.Show(string.Format(Localization.Get("qrschy"),data.sNickName), ()=>{
				NetWork.Post(Modules.DelFriend, new JArray(data.sFriendId));
			});
		}

		void OnRoleClick(GameObject go)
		{
			Messenger.Broadcast<string,string>(NotifyTypes.OpenFriendInfoWindow, data.sFriendId, string.Empty);
		}

		public override void OnSetItemData (int index, object obj)
		{
			base.OnSetItemData (index, obj);
			RefreshView (obj, index);
		}
	}
}
