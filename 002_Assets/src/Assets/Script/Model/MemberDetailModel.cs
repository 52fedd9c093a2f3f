/*
 * Hero detail view data. Price, site and window type are static and shared by all instances.
 */
namespace Game
{
	public class MemberDetailModel : ModelBase
	{
		public HeroModule heroData;
		public static int iPrice;
		public TempleModel.TempleType templeType;
        public static int iSite;
        public static WindowType wtype = WindowType.Detail;
    }
}
