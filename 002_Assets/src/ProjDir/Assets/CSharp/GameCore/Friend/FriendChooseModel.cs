/*
 * Holds the picker's state: the tab enum, a friend type reusing the friends model parsing, and the
 * cached list for each tab.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class FriendChooseModel : ModelBase
	{
		public enum Tabs
		{
			Friend,
			Union,
		}

		public class Friend : FriendsModel.MyFriendsData.Friend{
			public Friend(JArray data) : base(data)
			{
			}
			public Friend() : base()
			{
			}
		}

        public static Tabs tabToShow;
		public Tabs currentTab;
		/// <summary>
		/// Indexed by Tabs value (Friend 0, Union 1); a null slot means that tab has not been
		/// loaded yet.
		/// </summary>
		public List<Friend>[] lists = new List<Friend>[2];
	}
}
