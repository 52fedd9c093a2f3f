/*
 * Holds the delete-friend list and the row picked for deletion; Friend parses one positional
 * server array.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Game;

public class DelFriendsModel : ModelBase
{
	public DelFriend selectedFriend;
	
	public class Friend
	{
		public string sFriendId;
		
		public string sNickName;
		
		public string sIconId;
		
		public bool bOnLineFlag;

		public bool bPKFlag;
		
		public long lFightingPOwer;
		
		public string sRank;
		
		public bool bSendGiftFlag;

		public LeagueType leagueType;

		public int iLeagueRank;
		
		/// <summary>
		/// Fields are read by position: id, name, icon, online, power, league, gift, PK, league
		/// rank; sRank is not set here.
		/// </summary>
		public Friend(JArray data){
			sFriendId = (string)data[0];
			sNickName = (string)data[1];
			sIconId = (string)data[2];
			bOnLineFlag = (bool)data[3];
			lFightingPOwer = (long)data[4];
			leagueType = (LeagueType)(int)data[5];
			bSendGiftFlag = (bool)data[6];
			bPKFlag = (bool)data[7];
			iLeagueRank = (int)data[8];
		}
	}

	public List<Friend> friendsList;
}
