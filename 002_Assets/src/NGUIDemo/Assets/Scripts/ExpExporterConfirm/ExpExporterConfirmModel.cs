/*
 * Plain data holder with two long experience values and a list of integer hero ids.
 */
using System.Collections.Generic;

namespace Game
{
    public class ExpExporterConfirmModel : ModelBase
    {
        public long currentExp;
        public long learnExp;
        public List<int> heroid;

    }
}
