namespace Game
{
    /// <summary>
    /// 配表的一行，以id检索
    /// </summary>
    public class MappingItem
    {
        public string id;
    }
}
