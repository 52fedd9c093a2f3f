/*
 * Models for the import list and its confirm popup. heroData is static, so a single value is
 * shared by every instance.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class ExpImporterConfirmModel : ModelBase
    {
        public long costGold;
        public long exp;
        public static HeroModule heroData;
    }

    public class ExpImporterModel : ModelBase
    {
        public List<HeroModule> list = new List<HeroModule>();
    }
}
