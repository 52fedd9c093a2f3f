/*
 * Describes one milestone row: its id, title, progress values, finish flag and the drop it gives.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class AdventureInmilestoneItemModel
    {
        public DropModel Drop;
        public int Id;
        public string Title;
        public int Current;
        public int Max;
        public bool IsOver;

        public AdventureInmilestoneItemModel(int id , JArray dropData , string title , int current , int max , bool isOver)
        {

            Id = id;
            // The drop array is parsed right away, so it needs DropModel's seven-element layout.
            Drop = new DropModel(dropData);
            Title = title;
            Current = current;
            Max = max;
            IsOver = isOver;
        }
    }
}
