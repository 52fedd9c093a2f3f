/*
 * Holds the artifact list window's state: the parsed artifacts, the count and its cap, the total
 * power, the relic value and the row currently picked for transforming.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class ArtifactListModel:ModelBase
    {
        public class Artifact
        {
            /// <summary>
            /// Reads a 12-element array by position: id, name, icon, level, four stats, power, hero
            /// id, quality and power addition, so the sender must use this order.
            /// </summary>
            public Artifact(JArray data)
            {
                iId = (int)data[0];
                sName = (string)data[1];
                sIconId = (string)data[2];
                iLevel = (int)data[3];
                iFirstAttack = (int)data[4];
                iDefense = (int)data[5];
                iDodge = (int)data[6];
                iKing = (int)data[7];
                iArtifactPower = (int)data[8];
                iHeroId = (int)data[9];
                iQuality = (int)data[10];
                fPowerAddition = (float)data[11];
            }
            public int iId;
            public int iLevel;
            public string sName;
            public string sIconId;
            public int iFirstAttack;
            public int iDefense;
            public int iDodge;
            public int iKing;
            public int iArtifactPower;
            public int iHeroId;
            public int iQuality;
            public float fPowerAddition;

            public bool bCarryFlag// 佩戴标志
            {
                get
                {
                    // Any non-zero hero id counts as worn.
                    return iHeroId != 0;
                }
            }
        }

        public int iArtifactCount;
        public int iMaxArtifactCount;
        public int iArtifactPower;
        public ArtifactListItem selectedItem;
        public long convertRelic;
        public List<Artifact> list = new List<Artifact>();
    }
}
