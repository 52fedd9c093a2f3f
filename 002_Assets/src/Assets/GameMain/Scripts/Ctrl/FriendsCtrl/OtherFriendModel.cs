/*
 * Holds another player's hero list, with static fields for the friend id, fight power and
 * add-button flag.
 */
using System.Collections.Generic;

namespace Game
{
    public class OtherFriendModel : ModelBase
    {
        //为true时是好友，隐藏添加按钮
        public static bool showAddFriendButton;
        public static string sFriendId;
        public static string fightPower;

        public List<HeroModule> list = new List<HeroModule>();
    }
}
