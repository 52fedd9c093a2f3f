/*
 * Holds an initially empty list of HeroModule entries for weapon members.
 */
using System.Collections.Generic;

namespace Game
{
    public class WeaponMembersModel : ModelBase
    {
        public List<HeroModule> list = new List<HeroModule>();
    }
}
