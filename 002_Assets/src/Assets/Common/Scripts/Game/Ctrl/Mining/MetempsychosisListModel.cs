/*
 * Holds the hero list for selection. Static fields shared between screens hold the list type and
 * two selected ids, which start at -1.
 */
using System.Collections.Generic;

namespace Game
{
    //英雄选择列表：转世/传承选两名英雄，突破选主体英雄和被融合英雄
    public class MetempsychosisListModel : ModelBase
    {
        public enum ListType
        {
            Metempsychosis,
            Imparter,
            ZhuTi,
            BeiRongHe
        }

        public static int iZhuDongId = -1;
        public static int iBeiDongId = -1;
        public static ListType type;

        public List<HeroModule> list = new List<HeroModule>();
    }
}
