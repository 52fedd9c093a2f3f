/*
 * Temple recruitment data: parsed hero offers, the selected hero, counters, remaining time and one
 * recruit flag per temple type.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TempleModel : ModelBase
    {
        public List<TempleModel.heroData> herList;
        public TempleHeroScript selectedHero;
        public int iFragmentsCount;
        public int iHerosCount;
        public int remainTime;
        public bool bChuanShuoRecruitFlag;
        public bool bEMengRecruitFlag;
        public bool bKongJuRecruitFlag;

        /// <summary>
        /// Numbered from 1: ChuanShuo is 1, EMeng is 2 and KongJu is 3.
        /// </summary>
        public enum TempleType
        {
            ChuanShuo = 1,
            EMeng,
            KongJu
        }
        public class heroData
        {
            public TempleModel.TempleType type;
            public int iHeroId;
            public string sIconId;
            public int iQuality;
            public int iPrice;

            /// <summary>
            /// Reads data shaped as [type, [heroId, iconId, quality, price]]. For example, a first
            /// element of 3 becomes TempleType.KongJu.
            /// </summary>
            public heroData(JArray data)
            {
                this.type = (TempleModel.TempleType)((int)data[0]);
                this.iHeroId = (int)data[1][0];
                this.sIconId = (string)data[1][1];
                this.iQuality = (int)data[1][2];
                this.iPrice = (int)data[1][3];
            }
        }
    }
}
