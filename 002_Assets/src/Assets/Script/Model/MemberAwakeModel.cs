/*
 * Holds a hero list, empty at construction, and the selected container.
 */
using System.Collections.Generic;

namespace Game
{
    public class MemberAwakeModel : ModelBase
    {
        public List<HeroModule> list = new List<HeroModule>();
        public MemberContainer selectedHero;
    }
}
