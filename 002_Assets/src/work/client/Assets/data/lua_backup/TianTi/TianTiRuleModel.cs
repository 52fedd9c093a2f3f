/*
 * Plain data holder for ladder rule information: the current, minimum, maximum and historical
 * ranks, the rule text, and the prize lists, with no logic of its own.
 */
using System.Collections.Generic;

namespace Game
{
    public class TianTiRuleModel : ModelBase
    {
        public int rank;
        public int minRank;
        public int maxRank;
        public int historyRank;
        public string ruleDesc;
        public List<Prize> getPrizelist;
        public List<List<Prize>> dailyPrizeList;

        public class Prize
        {
            public int type;
            public int count;
            public string iconID;
        }
    }
}
