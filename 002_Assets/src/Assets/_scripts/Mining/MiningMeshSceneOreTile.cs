/*
 * Plain data holder for one mining tile; the constructor copies each argument into the matching
 * public field without checking it.
 */
namespace Game
{
    //矿区中的一格：行I列J，Type 1岩石/2事件，TileType 岩层(-1已挖空)，OreType 矿石，TrunkI/TrunkJ 所在网格块
    public class MiningMeshSceneOreTile
    {
        public string Id;
        public int I;
        public int J;
        public short Type;
        /// <summary>
        /// These three fields are short, so the values passed in must fit that range.
        /// </summary>
        public short TileType;
        public short OreType;
        public int TrunkI;
        public int TrunkJ;

        public MiningMeshSceneOreTile(string id, int i, int j, short type, short tileType, short oreType, int trunkI, int trunkJ)
        {
            Id = id;
            I = i;
            J = j;
            Type = type;
            TileType = tileType;
            OreType = oreType;
            TrunkI = trunkI;
            TrunkJ = trunkJ;
        }
    }
}
