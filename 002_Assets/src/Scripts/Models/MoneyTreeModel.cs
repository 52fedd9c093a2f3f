/*
 * Holds public fields for a money tree state extending ModelBase: time, day and diamond counts,
 * messages and remaining chances.
 */
using System.Collections.Generic;

namespace Game
{
    public class MoneyTreeModel : ModelBase
    {
        public int remianTime;
        public int totalDay;
        public int needDiamond;

        public List<string> message;
        public int lastChances;
        public MoneyTreeModel()
        {

        }
    }
}
