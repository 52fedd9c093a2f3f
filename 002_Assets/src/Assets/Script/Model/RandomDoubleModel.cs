/*
 * Plain fields for a random double offer: type, time, cost and cache flag.
 */
using Game;

namespace Game
{
    public class RandomDoubleModel:ModelBase
    {
        public int type;
        public int ramineTime;
        public int cost;
        public bool cache;
    }
}
