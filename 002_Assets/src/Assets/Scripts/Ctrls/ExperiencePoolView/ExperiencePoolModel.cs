/*
 * Pool experience total, filled by ExperiencePoolCtrl from server data.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class ExperiencePoolModel : ModelBase
    {
        public long exp;
    }
}
