/*
 * One row of a received mail list: id, name, sender nickname, a date text, and the selectable,
 * selected and read flags.
 */
namespace Game
{
    class ReceiveMailViewItemModel
    {
        public int Id;
        public string Name;
        public string NickName;
        public string DateStr;
        public bool CanSelect;
        public bool Selected;
        public bool Readed;

        /// <summary>
        /// Assigns each argument to its field in parameter order, with no checks.
        /// </summary>
        public ReceiveMailViewItemModel(int id, string name, string nickName, string dateStr, bool canSelect,bool selected,bool readed)
        {
            this.Id = id;
            this.Name = name;
            this.NickName = nickName;
            this.DateStr = dateStr;
            this.CanSelect = canSelect;
            this.Selected = selected;
            this.Readed = readed;
        }
    }
}
