/*
 * Menu window state: the first tab to open (static, so shared), an init flag, the slide interval,
 * and a created flag for each content section.
 */
namespace Game
{
	public class MenusModel : ModelBase
	{
		public enum Tabs
		{
			Team,
		}

		public class ContentModel
		{
			public bool bCreated;
		}

		public static Tabs firstTabToShow;
		public bool inited;
		public float fSlideTimeInterval = 0.05f;
		public ContentModel teamModel = new ContentModel();
		public ContentModel settingModel = new ContentModel();
		public ContentModel chengZhenModel = new ContentModel();
	}
}
