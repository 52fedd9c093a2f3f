/*
 * Parse rebuilds the list from bg_quality nodes under the document element, reading the id
 * attribute and using the node text as the sprite name. A node without an id throws
 * NullReferenceException.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 品质背景表（Mapping.xml：bg_qualities/bg_quality@id，内容为图片名）
    /// </summary>
    public class BGQualityMapping : BaseMapping<BGQualityMapping.BGQuality>
    {
        public void Parse(XmlDocument doc)
        {
            // A new list replaces the old one, so parsing twice does not duplicate items.
            list = new List<BGQuality>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("bg_qualities/bg_quality"))
            {
                list.Add(new BGQuality
                {
                    id = node.Attributes["id"].Value,
                    sprite = node.InnerText,
                });
            }
        }

        public class BGQuality : MappingItem
        {
            public string sprite;
        }
    }
}
