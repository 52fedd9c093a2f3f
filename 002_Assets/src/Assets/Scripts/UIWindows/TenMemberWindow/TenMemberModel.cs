/*
 * Data for the ten-member recruit window, filled by TenMemberCtrl.UpdateData.
 */
using Game;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;


namespace Game
{
    public class TenMemberModel : ModelBase
    {
        public List<HeroModule> list;
        public int diamondCost;
        public int fragmentsCost;
        public int lastFreeTimes;
    }
}
