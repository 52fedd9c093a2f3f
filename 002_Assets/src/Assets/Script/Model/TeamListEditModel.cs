/*
 * Team edit state: an edit mode, the candidate heroes and the handled heroes. Both lists start
 * empty.
 */
using System.Collections.Generic;

namespace Game
{
    public class TeamListEditModel : ModelBase
    {
        public enum Type
        {
            Replace,
            MutiUp,
            MutiDown,
            SingleUP,
        }
        public List<HeroModule> list = new List<HeroModule>();
        public List<HeroModule> handledList = new List<HeroModule>();
        public Type type;
    }
}
