/*
 * Model for the worship list: the remaining count, the gold, and one entry per member decoded from
 * a positional array.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class WorshipModel : ModelBase
    {
        public List<WorshipItem> list;
        public int lastTimes;
        public int gold;
            
        public class WorshipItem
        {
            public string name;
            public string identity;
            public int power;
            public string id;
            public bool canWorship;

            /// <summary>
            /// Slots: 0 id, 1 name, 2 identity, 3 power, 4 canWorship flag.
            /// </summary>
            public WorshipItem( JArray data)
            {
                id         = (string)data[0];
                name       = (string)data[1];
                identity   = (string)data[2];
                power      = (int)data[3];
                canWorship = (bool)data[4];
            }
        }

    }
}
