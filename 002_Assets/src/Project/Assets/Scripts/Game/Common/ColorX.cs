/*
 * Converts hex colour text to a Color, reading two hex digits per channel.
 */
using System.Globalization;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 颜色工具："FF6000" / "#FF6000" / "FF600080" 转为Color
    /// </summary>
    public static class ColorX
    {
        public static Color HexToRGB(string hex)
        {
            hex = (hex ?? string.Empty).Trim().TrimStart('#');
            // Any other length gives white, and non-hex digits make int.Parse throw. "FF6000"
            // gives r 1, g 96/255≈0.376, b 0 and alpha 1.
            if (hex.Length != 6 && hex.Length != 8)
            {
                return Color.white;
            }
            float r = Channel(hex, 0), g = Channel(hex, 2), b = Channel(hex, 4);
            float a = hex.Length == 8 ? Channel(hex, 6) : 1f;
            return new Color(r, g, b, a);
        }

        private static float Channel(string hex, int start)
        {
            return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
        }
    }
}
