/*
 * Holds the artifact shown for upgrading. Its Artifact type reads a server array at fixed
 * positions: identity, experience, the max and ready flags, and one or two attribute sets. The
 * next-level set is read only when the artifact is not at max level.
 */
using Newtonsoft.Json.Linq;
namespace Game
{
    public class UpgradeArtifactModel : ModelBase
    {
        public UpgradeArtifactModel.Artifact artifact;

        /// <summary>
        /// Reuses the id, name, icon, level and attribute fields of the hero-list artifact and adds
        /// the next-level values and upgrade state.
        /// </summary>
        public class Artifact : ArtifactHeroListModel.Artifact
        {
            public int iNextFirstAttack;
            public int iNextDefense;
            public int iNextDodge;
            public int iNextKing;
            public float fNextPowerAddition;

            public long lCurArtifactPower;         //神器当前经验
            public int CostArtifactPower;      //升级消耗的当前经验
            public bool bMaxFlag;                 //神器是不是最大等级
            public bool bOKFlag;                  //是不是满足升级
            /// <summary>
            /// Layout: [0] id, [1] name, [2] icon id, [3] level, [4] current experience, [5]
            /// upgrade cost, [6] max flag, [7] ready flag, [8] attribute sets.
            /// </summary>
            public Artifact(JArray data)
            {
                this.iId = (int)data[0];
                this.sName = (string)data[1];
                this.sIconId = (string)data[2];
                this.iLevel = (int)data[3];

                this.lCurArtifactPower = (long)data[4];
                this.CostArtifactPower = (int)data[5];
                this.bMaxFlag = (bool)data[6];
                this.bOKFlag = (bool)data[7];

                // Each attribute set lists first attack, dodge, defense, king and power addition
                // in that order; dodge comes before defense.
                JToken attrInfo = data[8][0];
                this.iFirstAttack = (int)attrInfo[0];
                this.iDodge = (int)attrInfo[1];
                this.iDefense = (int)attrInfo[2];
                this.iKing = (int)attrInfo[3];
                this.fPowerAddition = (float)attrInfo[4];

                // At max level data[8] need not have a second entry, and the Next fields keep
                // their default of 0.
                if (!bMaxFlag)
                {
                    JToken nextAttrInfo = data[8][1];
                    this.iNextFirstAttack = (int)nextAttrInfo[0];
                    this.iNextDodge = (int)nextAttrInfo[1];
                    this.iNextDefense = (int)nextAttrInfo[2];
                    this.iNextKing = (int)nextAttrInfo[3];
                    this.fNextPowerAddition = (float)nextAttrInfo[4];
                }
            }
        }
    }
}
