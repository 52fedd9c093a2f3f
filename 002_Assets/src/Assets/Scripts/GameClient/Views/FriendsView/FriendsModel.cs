/*
 * State for the friends screen: the current and first tab, plus one data block per tab. The server
 * sends rows as JSON arrays. The nested Friend and EventNotice constructors read them by fixed
 * index and cast numeric entries to the enums.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class FriendsModel : ModelBase
    {
        //与界面上的"Tab N"/"Content N"一一对应
        public enum Tabs
        {
            /// <summary>
            /// Starting at 1 makes the values 1 to 4 match the view's numbering. For example,
            /// AddFriend is 2 for "Tab 2" and "Content 2".
            /// </summary>
            MyFriends = 1,
            AddFriend,
            EventNotice,
            Setting
        }

        public Tabs currenTab;
        public Tabs firstTabToShow;

        public MyFriendsData myFrinedsData;
        public AddFriendData addFriendData;
        public EventNoticeData eventNoticeData;
        public FriendsSetting friendsSettingData;

        public class MyFriendsData
        {
            public class Friend
            {
                public string sFriendId;
                public string sNickName;
                public string sIconId;
                public bool bOnLineFlag;
                public long lFightingPOwer;
                public LeagueType leagueType;
                public bool bSendGiftFlag;
                public bool bPKFlag;
                public int iLeagueRank;

                /// <summary>
                /// The parameterless constructor builds a friend without server data.
                /// </summary>
                public Friend()
                {
                }

                /// <summary>
                /// Index order is 0 id, 1 nickname, 2 icon, 3 online flag, 4 power, 5 league type,
                /// 6 gift-sent flag, 7 PK flag and 8 league rank. A shorter array throws.
                /// </summary>
                public Friend(JArray data)
                {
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
            public int iSendGiftCount;
            public int iMaxSendGiftCount;
            public int iGetGiftCount;
            public int iMaxGetGiftCount;
            public MyFriendCtrl selectedFriend;
        }

        public class AddFriendData
        {
            public class Friend
            {
                public string sFriendId;
                public string sNickName;
                public string sIconId;
                public long lFightingPOwer;
                public LeagueType leagueType;
                public int iLeagueRank;

                /// <summary>
                /// Uses six entries, a different layout from MyFriendsData.Friend: power is at
                /// index 3 and league type at 4, so the two parsers cannot read the same arrays.
                /// </summary>
                public Friend(JArray data)
                {
                    sFriendId = (string)data[0];
                    sNickName = (string)data[1];
                    sIconId = (string)data[2];
                    lFightingPOwer = (long)data[3];
                    leagueType = (LeagueType)(int)data[4];
                    iLeagueRank = (int)data[5];
                }
            }

            public List<Friend> recomndFriendsList;
            public List<Friend> searchFriendsList;
        }

        public class EventNoticeData
        {
            /// <summary>
            /// Server ints map by declaration order, from None = 0 to RequestFriendReply = 8, so
            /// inserting a member shifts the meaning of every later number.
            /// </summary>
            public enum EventType
            {
                None,
                ReceiveGift,
                ReceiveGiftWithNoReturn,
                ReturnGift,
                GiftFromGM,
                AddFriend,
                PK,
                PKWithNoRevenge,
                RequestFriendReply
            }

            public enum IconType
            {
                /// <summary>
                /// Item is 0 and Role is 1, matching the int cast in EventNotice.
                /// </summary>
                Item,
                Role
            }

            public class EventNotice
            {
                public int iMessageId;
                public EventType type;
                public IconType iconType;
                public string sFriendId;
                public string sFriendName;
                public string sIconId;
                public string sDesc;
                public string sPkWords;

                public EventNotice(JArray data)
                {
                    iMessageId = (int)data[0];
                    type = (EventType)(int)data[1];
                    iconType = (IconType)(int)data[2];
                    sFriendId = (string)data[3];
                    sFriendName = (string)data[4];
                    sIconId = (string)data[5];
                    sDesc = (string)data[6];
                    // The PK words are optional. A 7-entry array leaves them empty, and an 8-entry
                    // array reads index 7.
                    sPkWords = data.Count > 7 ? (string)data[7] : string.Empty;
                }
            }

            public List<EventNotice> noticeList;
        }

        public class FriendsSetting
        {
            public enum AgreeType
            {
                /// <summary>
                /// Refuse is 0, NeedVerify is 1 and NoVerify is 2, so reordering changes which
                /// setting each stored number selects.
                /// </summary>
                Refuse,
                NeedVerify,
                NoVerify
            }

            public AgreeType argeeType;
            public AgreeType argeeTypeToChange;
        }
    }
}
