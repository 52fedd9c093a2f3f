/*
 * Title and body text that DescriptionCtrl writes and then displays.
 */
namespace Game
{
	public class DescriptionModel:ModelBase
	{
	public string content;
	public string title;
}

}
