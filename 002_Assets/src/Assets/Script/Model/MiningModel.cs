/*
 * Mining screen state. Static fields are shared across the screen: scene controllers, world
 * object, raw mining data, tile lookup and hidden-mine timing. Per-instance values cover position,
 * pickaxes, the evil statue and event tiles. Several int properties start at -1 and ignore
 * assignments of -1, so an incoming -1 keeps the last known value. The statue setter remembers its
 * prior value, and iEventX is shifted on read.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class MiningModel : ModelBase
    {
        public static MiningMeshSceneController SceneCtrl;
        public static GameObject World;
        public static bool Inited;
        public static MiningMeshSceneController MeshSceneCtrl;
        public static bool LongPressed;
        public int iDetonatorCount;
        public static JObject MiningData;
        /// <summary>
        /// -1 means no hidden mine is set. Both the id and the index start there.
        /// </summary>
        public static int HiddenMineId = -1;
        public static int HiddenMineIndex = -1;

        public static int EventX;
        public static int EventY;
        public static int Deptdeepest;
        public static Dictionary<string, MiningMeshSceneOreTile> TileInfoMapping;
        
        public static float HiddenMineSecond;
        public static int HiddenMineTimes;
        public static int HiddenMineNeedDiamond;
        public static float HiddenMineBestSecond;


        /// <summary>
        /// Starts at -1 as unset. Once a real value is assigned, the property can no longer return
        /// to -1. iPoxY, iMaxPoxY, iPickaxeNumber, iPickaxeLevel and iMaxPickaxeNumber behave the
        /// same way.
        /// </summary>
        private int _iPoxX = -1;
        public int iPoxX
        {
            get { return _iPoxX;}
            set
            {
                if (value != -1)
                    _iPoxX = value;
            }
        }
        private int _iPoxY = -1;
        public int iPoxY
        {
            get { return _iPoxY; }
            set
            {
                if (value != -1)
                    _iPoxY = value;
            }
        }
        public int iEvilStatueLevel;
        private int? _iPreviousEvilNumber;
        public int? iPreviousEvilNumber
        {
            get{ return _iPreviousEvilNumber; }
            // Only the iEvilStatueNumber setter writes this, so outside code can read it but not
            // set it.
            private set { _iPreviousEvilNumber = value; }
        }
        private int? _iEvilStatueNumber;
        public int? iEvilStatueNumber
        {
            get{ return _iEvilStatueNumber; }
            // Saves the old value as previous before overwriting. Assigning 3 and then 5 leaves
            // previous 3 and current 5. Assigning 5 again then makes previous 5 as well.
            set {
                iPreviousEvilNumber = _iEvilStatueNumber;
                _iEvilStatueNumber = value;
            }
        }
        private int? _iEventX;
        public int? iEventX {
            // Stores the raw value and subtracts 10000 on each read, while null stays null.
            // Assigning 10007 reads back as 7, and assigning 7 reads back as -9993.
            get { return _iEventX == null ? null : _iEventX - 10000; }
            set { _iEventX = value; }
        }
        public int? iEventY;
        public int iEventRemainTime;
        private int _iMaxPoxY = -1;
        public int iMaxPoxY
        {
            get { return _iMaxPoxY; }
            set
            {
                if (value != -1)
                    _iMaxPoxY = value;
            }
        }
        private int _iPickaxeNumber = -1;
        public int iPickaxeNumber
        {
            get { return _iPickaxeNumber; }
            set
            {
                if (value != -1)
                    _iPickaxeNumber = value;
            }
        }
        private int _iPickaxeLevel = -1;
        public int iPickaxeLevel
        {
            get { return _iPickaxeLevel; }
            set
            {
                if (value != -1)
                    _iPickaxeLevel = value;
            }
        }
        public int iAddPickaxeNeedTime;
        public int iRemainAddpickaxeCountTime;
        public int iResetTime;
        private int _iMaxPickaxeNumber = -1;
        public int iMaxPickaxeNumber
        {
            get { return _iMaxPickaxeNumber; }
            set
            {
                if (value != -1)
                    _iMaxPickaxeNumber = value;
            }
        }
        public int iMaxLineCount;
    }
}
