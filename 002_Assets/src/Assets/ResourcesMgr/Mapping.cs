/*
 * Loads XML data files from Resources and looks up nodes in them. GetPath builds the resource path
 * from ConfigMapping's language folder, and GetDocument parses each file once and caches it.
 * Select runs the XPath from the root with a descendant fallback, and the GetMapping overloads and
 * color helpers build on Select.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 读取Resources下的XML配表（Data/语言目录/文件名），按路径和id查找节点
    /// </summary>
    public static class Mapping
    {
        public enum XmlFile
        {
            Mapping,
            Items,
            CopyIcons,
            OreIcons,
            Connection,
            BattleBackground,
            AreaCloudsOpenRules
        }

        public static string folderPath = "Data/";

        /// <summary>
        /// Parsed documents are keyed by file only, so a later change to dataLanguagePath does not
        /// reload a file that is already cached.
        /// </summary>
        private static readonly Dictionary<XmlFile, XmlDocument> documents = new Dictionary<XmlFile, XmlDocument>();

        public static string GetPath(XmlFile file)
        {
            // No separator is added between the parts, so a non-empty dataLanguagePath must end
            // with "/". With "en/", the Items file resolves to "Data/en/Items".
            return folderPath + Singleton<ConfigMapping>.It.dataLanguagePath + file;
        }

        private static XmlDocument GetDocument(XmlFile file)
        {
            XmlDocument doc;
            if (!documents.TryGetValue(file, out doc))
            {
                var textAsset = Resources.Load(GetPath(file), typeof(TextAsset)) as TextAsset;
                // A failed load is not cached, so every later call for that file tries
                // Resources.Load again and logs the error again.
                if (textAsset == null)
                {
                    Debug.LogError("Mapping: no data file " + GetPath(file));
                    return null;
                }
                doc = new XmlDocument();
                using (var reader = XmlReader.Create(new StringReader(textAsset.text), new XmlReaderSettings { IgnoreComments = true }))
                {
                    doc.Load(reader);
                }
                documents[file] = doc;
            }
            return doc;
        }

        //路径相对于根节点；找不到时按最后一级名字在整棵树里找（如"quality"）
        private static XmlNodeList Select(XmlFile file, string xpath)
        {
            XmlDocument doc = GetDocument(file);
            if (doc == null)
            {
                return null;
            }
            XmlNodeList nodes = doc.DocumentElement.SelectNodes(xpath);
            // The fallback runs only for relative paths. An absolute path with no match returns
            // the empty list.
            if (nodes.Count == 0 && !xpath.StartsWith("/"))
            {
                nodes = doc.DocumentElement.SelectNodes(".//" + xpath);
            }
            return nodes;
        }

        public static XmlNode GetMapping(XmlFile file, string xpath, string id, bool logMissing = false)
        {
            XmlNodeList nodes = Select(file, xpath);
            if (nodes != null)
            {
                // Scans in document order and returns the first node whose id attribute equals id
                // exactly. Nodes with no id attribute are skipped.
                foreach (XmlNode node in nodes)
                {
                    XmlAttribute attr = node.Attributes["id"];
                    if (attr != null && attr.Value == id)
                    {
                        return node;
                    }
                }
            }
            if (logMissing)
            {
                Debug.LogWarning("Mapping: no " + file + " " + xpath + " id=" + id);
            }
            return null;
        }

        public static XmlNode GetMapping(XmlFile file, string xpath)
        {
            XmlNodeList nodes = Select(file, xpath);
            return nodes != null && nodes.Count > 0 ? nodes[0] : null;
        }

        public static HeroMapping.Hero GetRoleMapping(string id)
        {
            return Singleton<HeroMapping>.It.Get(id, true);
        }

        #region 品质颜色（NGUI颜色码）
        public static string GetColorByString(string quality)
        {
            XmlNode node = GetMapping(XmlFile.Mapping, "qualities/quality", quality);
            if (node == null || node.Attributes["color"] == null)
            {
                // White is the default when the quality id is unknown or its node has no color
                // attribute.
                return "FFFFFF";
            }
            return node.Attributes["color"].Value;
        }

        public static string GetColorByQualityType(QualityType quality)
        {
            // The enum's numeric value is the lookup id. For example, a quality whose value is 3
            // is looked up as quality id "3".
            return GetColorByString(((int)quality).ToString());
        }
        #endregion
    }
}
