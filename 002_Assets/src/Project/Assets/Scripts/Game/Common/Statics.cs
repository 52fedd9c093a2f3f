/*
 * Static helpers for NGUI screens: a design resolution fixed at 640 units wide, loading and
 * cloning from Resources, icon and role-frame setup on sprites, countdown text, on-screen tooltip
 * placement and device details. Icon lookups go through Singleton<ItemMapping> and the cached item
 * atlas. Role art is loaded frame by frame from Roles/<id>/<id>_<n>. Sprite helpers return early
 * on a null target, and the time formatters clamp negative input to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 公用静态方法：界面分辨率、资源克隆、图标与角色图片、时间格式、设备信息等
    /// </summary>
    public static class Statics
    {
        public static char[] stringSplitCharArray = { ',' };

        //最近一次复制到剪贴板的内容
        public static string clipboard = string.Empty;

        //界面设计宽度640，高度随屏幕比例
        public static Vector2 resolution
        {
            get
            {
                // Before the screen reports a size, a 640×960 default is used; otherwise a
                // 720×1280 screen gives 640×1137.8.
                if (Screen.width <= 0 || Screen.height <= 0)
                {
                    return new Vector2(640f, 960f);
                }
                return new Vector2(640f, 640f * Screen.height / Screen.width);
            }
        }

        #region 资源
        public static UnityEngine.Object GetUIView(string path)
        {
            return Resources.Load(path);
        }

        /// <summary>
        /// Returns null when nothing is found at path or the asset is not a GameObject; otherwise
        /// it returns a new instance on each call.
        /// </summary>
        public static GameObject GetPrefabClone(string path)
        {
            UnityEngine.Object asset = Resources.Load(path);
            return asset != null ? UnityEngine.Object.Instantiate(asset) as GameObject : null;
        }

        public static GameObject GetRolePrefab(string roleId)
        {
            return GetPrefabClone("Roles/" + roleId + "/Role");
        }

        private static UIAtlas itemAtlas;
        /// <summary>
        /// Loaded once and cached; if the atlas prefab is missing, the field stays null and the
        /// load is tried again on the next read.
        /// </summary>
        public static UIAtlas ItemAtlase
        {
            get
            {
                if (itemAtlas == null)
                {
                    GameObject go = Resources.Load("Atlas/ItemAtlas") as GameObject;
                    if (go != null)
                    {
                        itemAtlas = go.GetComponent<UIAtlas>();
                    }
                }
                return itemAtlas;
            }
        }

        //角色图集的帧：Roles/角色/角色_序号，到第一个缺少的序号为止，最多8帧
        public static Sprite[] GetAllSprite(string spriteId)
        {
            var sprites = new List<Sprite>();
            for (int i = 0; i < 8; i++)
            {
                Sprite sprite = Resources.Load<Sprite>(string.Format("Roles/{0}/{0}_{1}", spriteId, i));
                if (sprite == null)
                {
                    break;
                }
                sprites.Add(sprite);
            }
            // An empty array comes back when frame 0 is missing.
            return sprites.ToArray();
        }
        #endregion

        #region 图标与角色
        /// <summary>
        /// Looks the id up in ItemMapping and uses its sprite name, while ids with no entry are
        /// used as the sprite name directly. The atlas is switched only when the item atlas loaded;
        /// otherwise the sprite keeps its current atlas.
        /// </summary>
        public static void SetIconIdToUISprite(UISprite sprite, string iconId, bool logMissing = false)
        {
            if (sprite == null)
            {
                return;
            }
            if (ItemAtlase != null)
            {
                sprite.atlas = ItemAtlase;
            }
            ItemMapping.Item item = Singleton<ItemMapping>.It.Get(iconId, logMissing);
            sprite.spriteName = item != null ? item.sprite : iconId;
        }

        //按充值钻石数选图标（Mapping.xml：diamondicons/icon@min @sprite，取不超过value的最大档）
        public static void SetDiamondValueToIconSprite(UISprite sprite, int value)
        {
            XmlNode icons = Mapping.GetMapping(Mapping.XmlFile.Mapping, "diamondicons");
            if (sprite == null || icons == null)
            {
                return;
            }
            // Children may come in any order, because best tracks the highest min seen that is
            // still no more than value. With mins 0, 100 and 500 and a value of 300, only 0 and
            // 100 qualify, and the sprite ends on the 100 tier. If no tier qualifies, the sprite
            // name is left unchanged; on equal mins the first one wins.
            int best = int.MinValue;
            foreach (XmlNode node in icons.ChildNodes)
            {
                // A child without a numeric min attribute makes this line throw.
                int min = int.Parse(node.Attributes["min"].Value);
                if (min <= value && min > best)
                {
                    best = min;
                    sprite.spriteName = node.Attributes["sprite"].Value;
                }
            }
        }

        //把角色的帧序列设到UI2DSprite上（第actionIndex组动作，fps帧/秒），按scale放大，向上偏移offsetY
        public static void Set2DSpriteToUI2DSprite(UI2DSprite sprite, string spriteId, Vector3 scale, int fps = 6, int actionIndex = 0, int offsetY = 0)
        {
            if (sprite == null)
            {
                return;
            }
            Sprite[] frames = GetAllSprite(spriteId);
            UI2DSpriteAnimation animation = sprite.GetComponent<UI2DSpriteAnimation>();
            if (animation != null)
            {
                animation.frames = frames;
            }
            // With several frames the still picture is frame 1, otherwise frame 0, or null when
            // none loaded.
            sprite.sprite2D = frames.Length > 1 ? frames[1] : frames.FirstOrDefault();
            if (sprite.sprite2D != null)
            {
                // Native pixel size first, then scale: a 60×80 frame with scale (2,2,1) ends at
                // 120×160.
                sprite.MakePixelPerfect();
                sprite.width = Mathf.RoundToInt(sprite.width * scale.x);
                sprite.height = Mathf.RoundToInt(sprite.height * scale.y);
            }
            // The offset replaces localPosition.y outright, and an offset of 0 leaves the position
            // as it is.
            if (offsetY != 0)
            {
                Vector3 p = sprite.transform.localPosition;
                sprite.transform.localPosition = new Vector3(p.x, offsetY, p.z);
            }
        }

        //在背景下放一个名为Body的角色图
        public static void AddRole(GameObject bg, string iconId, int actionIndex = 0)
        {
            if (bg == null)
            {
                return;
            }
            // Reuses an existing Body child, so repeated calls update one sprite instead of
            // stacking new ones.
            GameObject body = NGUIUtility.GetChild(bg, "Body", false);
            if (body == null)
            {
                body = new GameObject("Body");
                NGUIUtility.SetParent(bg.transform, body.transform);
            }
            UI2DSprite sprite = body.GetComponent<UI2DSprite>();
            if (sprite == null)
            {
                sprite = body.AddComponent<UI2DSprite>();
            }
            UIWidget parentWidget = bg.GetComponent<UIWidget>();
            if (parentWidget != null)
            {
                // One above the background's depth so the role draws on top of it.
                sprite.depth = parentWidget.depth + 1;
            }
            // Role art is shown at twice its pixel size.
            Set2DSpriteToUI2DSprite(sprite, iconId, new Vector3(2, 2, 1), 6, actionIndex);
        }
        #endregion

        #region 时间格式
        //hh:mm:ss，不足一小时为mm:ss
        public static string GetTime(int seconds, string separator = ":")
        {
            // 3725 gives 01:02:05, 125 gives 02:05 and negatives give 00:00; hours past 99 print
            // with more digits.
            seconds = Math.Max(0, seconds);
            int h = seconds / 3600, m = seconds % 3600 / 60, s = seconds % 60;
            if (h > 0)
            {
                return string.Format("{0:00}{3}{1:00}{3}{2:00}", h, m, s, separator);
            }
            return string.Format("{0:00}{2}{1:00}", m, s, separator);
        }

        //最大的两级单位，如"2天3小时"、"5小时12分"、"3分8秒"
        public static string GetShortTime(int seconds)
        {
            seconds = Math.Max(0, seconds);
            // 93784 seconds is 1 day, 2 hours, 3 minutes and 4 seconds, shown as 1天2小时; lower
            // units are dropped, not rounded.
            int d = seconds / 86400, h = seconds % 86400 / 3600, m = seconds % 3600 / 60, s = seconds % 60;
            if (d > 0)
            {
                return d + "天" + h + "小时";
            }
            if (h > 0)
            {
                return h + "小时" + m + "分";
            }
            return m + "分" + s + "秒";
        }

        //format的{0}{1}{2}为总小时、分、秒，pad为true时补足两位
        public static string GetFullTime(int seconds, string format = "{0}:{1}:{2}", bool pad = true)
        {
            seconds = Math.Max(0, seconds);
            string f = pad ? "00" : "0";
            // Hours are totals, not wrapped at 24, so 90061 gives 25:01:01, and with pad false the
            // "0" format gives 25:1:1.
            return string.Format(format, (seconds / 3600).ToString(f), (seconds % 3600 / 60).ToString(f), (seconds % 60).ToString(f));
        }
        #endregion

        #region 屏幕位置
        //摄像机视野在距离z处的四个角：左上、右上、左下、右下
        public static Vector3[] GetCameraCorners(Camera camera, float z)
        {
            // Only the distance matters, so a negative z gives the same corners as its absolute
            // value; viewport (0,1) is the top-left.
            float d = Mathf.Abs(z);
            return new[]
            {
                camera.ViewportToWorldPoint(new Vector3(0, 1, d)),
                camera.ViewportToWorldPoint(new Vector3(1, 1, d)),
                camera.ViewportToWorldPoint(new Vector3(0, 0, d)),
                camera.ViewportToWorldPoint(new Vector3(1, 0, d)),
            };
        }

        //把屏幕点换成界面坐标，给一个width×height的提示框找一个不出屏的位置：
        //优先放在右边（箭头dir朝left），放不下放左边；上下出屏时上下移并在dir后加Top/Bottom
        public static JObject GetMatchResolutionInRange(Vector3 screenPoint, int width, int height, int arrowWidth, int arrowHeight)
        {
            Vector2 res = resolution;
            float sw = Screen.width > 0 ? Screen.width : res.x, sh = Screen.height > 0 ? Screen.height : res.y;
            // Screen pixels become design units centred on the screen middle: on a 1080×1920
            // screen (640×1137.8 units), point (900, 960) maps to (213.3, 0).
            float px = screenPoint.x / sw * res.x - res.x / 2, py = screenPoint.y / sh * res.y - res.y / 2;
            float x = px + arrowWidth + width / 2f;
            string dir = "left";
            // Continuing the example, width 200 and arrowWidth 20 put the centre at 333.3. Its
            // right edge at 433.3 passes 320, so the box flips to centre 93.3 on the point's left,
            // with dir right.
            if (x + width / 2f > res.x / 2)
            {
                x = px - arrowWidth - width / 2f;
                dir = "right";
            }
            float y = py;
            // Vertically the box stays centred on the point unless an edge leaves the screen. It
            // is then shifted so its outer edge lies arrowHeight beyond the point, and only one of
            // Top or Bottom is added.
            if (y + height / 2f > res.y / 2)
            {
                y = py - height / 2f + arrowHeight;
                dir += "Top";
            }
            else if (y - height / 2f < -res.y / 2)
            {
                y = py + height / 2f - arrowHeight;
                dir += "Bottom";
            }
            return new JObject { { "x", x }, { "y", y }, { "dir", dir } };
        }
        #endregion

        #region 设备与工具
        public static string Md5Sum(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Null hashes like the empty string; the result is 32 lowercase hex digits of the
                // UTF-8 bytes.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        public static T GetEnum<T>(string value)
        {
            // Matching ignores case; an unknown name makes Enum.Parse throw ArgumentException.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static void DoCtrlC(string text)
        {
            // Only records the text in the clipboard field; null is stored as an empty string.
            clipboard = text ?? string.Empty;
        }

        public static string GetIP()
        {
            try
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(n => n.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(n));
                return address != null ? address.ToString() : "127.0.0.1";
            }
            catch (Exception)
            {
                return "127.0.0.1";
            }
        }

        public static string GetMacAddress()
        {
            try
            {
                // Skips loopback and interfaces with no hardware address. The result is hex digits
                // without separators, or empty on any failure.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return nic != null ? nic.GetPhysicalAddress().ToString() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        //广告标识只有iOS设备才有
        public static string GetIDFA()
        {
            return string.Empty;
        }

        public static string GetDevice()
        {
            // Every channel type other than IOS reports android.
            return Singleton<ConfigMapping>.It.currentChannnelType == ConfigMapping.ChannnelTye.IOS ? "ios" : "android";
        }
        #endregion
    }
}
