/*
 * Rated battle types. The model adds nothing to ModelBase. The rank item holds one leaderboard
 * row: id, position, name, badge count, host and friend flags, and total power.
 */
using Game;

namespace Game
{
    class RatedBattleModel:ModelBase
    {
    }

    class RatedBattleRankItemModel
    {
        public string Id;
        public int No;
        public string Name;
        public int BadgeNum;
        public bool IsHost;
        public bool IsFriend;
        public int TotalPower;

        /// <summary>
        /// Copies each argument into the matching field. The parameter isFirend fills IsFriend.
        /// </summary>
        public RatedBattleRankItemModel(string id, int no, string name, int badgeNum, bool isHost,bool isFirend, int totalPower)
        {
            Id = id;
            No = no;
            Name = name;
            BadgeNum = badgeNum;
            IsHost = isHost;
            IsFriend = isFirend;
            TotalPower = totalPower;
        }
    }
}
