/*
 * Holds leaderboard data for three tabs, each as a list of rows plus the player's own entry, built
 * from positional JArray rows by nested item constructors. tabToShow is static and shared by all
 * models, while currenTab belongs to a single model. Each constructor copies fixed indexes in
 * order. It records through inList whether the row belongs to the list or is the own-entry row,
 * and the row views use that to decide whether to decorate top ranks.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class RankModel : ModelBase
    {
        public enum Tab
        {
            Power,
            Progress,
            Union
        }

        public static Tab tabToShow;

        public Tab currenTab;

        public List<PowerRankItem> powerList;
        public PowerRankItem ownPower;
        public List<ProgressRankItem> progressList;
        public ProgressRankItem ownProgress;
        public List<UnionRankItem> unionList;
        public UnionRankItem ownUnion;

        public class PowerRankItem
        {

            public int rankNumber;
            public int changeNumber;
            public string iconid;
            public string id;
            public string name;
            public int power;
            public bool isMe;
            public bool isFriend;
            public bool inList;

            /// <summary>
            /// Row layout: [0] id, [1] rank, [2] name, [3] power, [4] isMe, [5] isFriend, [6] icon
            /// id; a missing index or incompatible token throws. changeNumber is not set here and
            /// stays 0 unless assigned later.
            /// </summary>
            public PowerRankItem(JArray data, bool isInList)
            {
                id = (string)data[0];
                rankNumber = (int)data[1];
                name = (string)data[2];
                power = (int)data[3];
                isMe = (bool)data[4];
                isFriend = (bool)data[5];
                iconid = (string)data[6];
                inList = isInList;
            }
        }

        public class ProgressRankItem
        {

            public int rankNumber;
            public int changeNumber;
            public string iconid;
            public string id;
            public string playerName;
            public string instanceName;
            public int instanceNumber;
            public bool inList;
            public bool isMe;
            public bool isFriend;

            /// <summary>
            /// Uses the same first seven slots as the power row, with [3] holding the instance
            /// number, plus [7] for the instance name.
            /// </summary>
            public ProgressRankItem(JArray data, bool isInList)
            {
                id = (string)data[0];
                rankNumber = (int)data[1];
                playerName = (string)data[2];
                instanceNumber = (int)data[3];
                isMe = (bool)data[4];
                isFriend = (bool)data[5];
                iconid = (string)data[6];
                instanceName = (string)data[7];
                inList = isInList;
            }
        }

        public class UnionRankItem
        {
            public int rankNumber;
            public int activity;
            public string id;
            public string name;
            public bool inList;
            public string notice;
            public string chiefName;
            public int memberCount;

            /// <summary>
            /// Union rows use a different order: [0] rank comes before [1] id, followed by name,
            /// member count, notice, activity and chief name.
            /// </summary>
            public UnionRankItem(JArray data, bool isInList)
            {
                rankNumber = (int)data[0];
                id = (string)data[1];
                name = (string)data[2];
                memberCount = (int)data[3];
                notice = (string)data[4];
                activity = (int)data[5];
                chiefName = (string)data[6];
                inList = isInList;
            }
        }
    }
}
