/*
 * Awaken confirmation data: needed level and gold costs, with the hero and callback held
 * statically.
 */
using System;

namespace Game
{
    public class MemberAwakeConfirmModel : ModelBase
    {
        public static HeroModule heroData;
        public static Action CallbackAction;
        public int iAwakeNeedLevel;
        public int iNeedGold;
        public int iNeedGoldMan;
    }
}
