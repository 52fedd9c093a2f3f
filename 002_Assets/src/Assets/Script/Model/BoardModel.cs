/*
 * Plain data for one board entry: ids, name and text content.
 */
namespace Game
{
    public class BoardModel
    {
        public int Id;
        public int gameid;
        public string Name;
        public string Content;
    }
}
