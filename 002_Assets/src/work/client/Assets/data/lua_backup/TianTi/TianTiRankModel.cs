/*
 * Holds the ladder ranking rows. Each TianTiRankItem is built from a positional server array
 * holding id, name, icon id, power and family name, in that order.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class TianTiRankModel : ModelBase
    {
        public List<TianTiRankItem> list;

        public class TianTiRankItem
        {
            /// <summary>
            /// The constructor does not set this. TianTiRankCtrl.UpdateData assigns it from list
            /// position, and TianTiRankItem.RefreshView shows -1 as "1000+".
            /// </summary>
            public int rankNumber;
            public string iconid;
            public string id;
            public string name;
            public int power;
            public string familyName;

            public TianTiRankItem(JArray data)
            {
                id = (string)data[0];
                name = (string)data[1];
                iconid = (string)data[2];
                power = (int)data[3];
                familyName = (string)data[4];
            }
        }
    }
}
