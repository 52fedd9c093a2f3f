/*
 * Model data: a list of HeroModule entries and one selected MemberContainer.
 */
using System.Collections.Generic;

namespace Game
{
    public class FireModel : ModelBase
    {
        public List<HeroModule> list = new List<HeroModule>();
        public MemberContainer selectedMember;
    }
}
