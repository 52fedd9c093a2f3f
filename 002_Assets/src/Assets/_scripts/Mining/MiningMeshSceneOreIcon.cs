/*
 * Computes the four UV corners of one cell in an ore texture sheet from its column, its row, the
 * cell size and the texture size. Row 0 is at the top because v is flipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    //矿石贴图集中的一格（按列xIndex、自上而下的行yIndex），UVList顺序与格子四个顶点一致：左下、右下、左上、右上
    public class MiningMeshSceneOreIcon
    {
        public string Id;
        public string EffectId;
        public List<Vector2> UVList;

        public MiningMeshSceneOreIcon(string id, string effectId, int xIndex, int yIndex, int cellWidth, int cellHeight, int textureWidth, int textureHeight)
        {
            Id = id;
            EffectId = effectId;
            float u0 = xIndex * cellWidth / (float)textureWidth;
            float u1 = (xIndex + 1) * cellWidth / (float)textureWidth;
            // Example: xIndex 1 and yIndex 0, with 64x64 cells on a 256x256 texture, give u from
            // 0.25 to 0.5 and v from 0.75 to 1.
            float v1 = 1 - yIndex * cellHeight / (float)textureHeight;
            float v0 = 1 - (yIndex + 1) * cellHeight / (float)textureHeight;
            UVList = new List<Vector2> { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) };
        }
    }
}
