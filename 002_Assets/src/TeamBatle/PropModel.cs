/*
 * Parses one item from a positional JSON array. The type sits at index 4, after the description,
 * and the flags and numbers follow at 5 to 8.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class PropModel
    {
        public int iId;
        public string sIconId;
        public PropType type;
        public string sName;
        public string sDesc;
        public bool bSellFlag;
        public bool bUseFlag;
        public int iSellPrice;
        public int iCount;
        public bool BatchUse;

        public PropModel(JArray data)
        {
            iId = (int)data[0];
            sIconId = (string)data[1];
            sName = (string)data[2];
            sDesc = (string)data[3];
            type = (PropType)(int)data[4];
            bSellFlag = (bool)data[5];
            bUseFlag = (bool)data[6];
            iSellPrice = (int)data[7];
            iCount = (int)data[8];
            // The tenth element is optional. Arrays with nine elements give a BatchUse of false.
            BatchUse = data.Count > 9 ? (bool)data[9] : false;
        }
    }
}
