/*
 * Hero detail data with a price. The static type starts at -1.
 */
namespace Game
{
    public class MemberDetailXModel : ModelBase
    {
        public HeroModule heroData;
        public int price;
        public static int iType = -1;
        public static int iResourceType;
    }
}
