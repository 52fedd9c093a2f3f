/*
 * Keeps two hero lists for a batch action. Both start empty, so neither is ever null.
 */
using System.Collections.Generic;

namespace Game
{
    public class BatchFireModel : ModelBase
    {
        public List<HeroModule> list = new List<HeroModule>();
        public List<HeroModule> listToBeRemoved = new List<HeroModule>();
    }
}
