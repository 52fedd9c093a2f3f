/*
 * Parses one drop from a positional JSON array. Index 0 is the icon, 1 the name, 2 the quality, 3
 * the count, 4 the pick count, 5 the drop type as an int, and 6 the relation id. The array needs
 * at least seven elements.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class DropModel : ModelBase
    {
        public string sIconId;
        public string sName;
        public int iQuality;
        public int iCount;
        public int iPickCount;
        public DropType dropType;
        public int iRelationId;

        /// <summary>
        /// Leaves every field at its default for callers that fill it in themselves.
        /// </summary>
        public DropModel() { }

        public DropModel(JArray data)
        {
            sIconId = (string)data[0];
            sName = (string)data[1];
            iQuality = (int)data[2];
            iCount = (int)data[3];
            iPickCount = (int)data[4];
            // Goes through int first, because DropType is an enum.
            dropType = (DropType)(int)data[5];
            iRelationId = (int)data[6];
        }
    }
}
