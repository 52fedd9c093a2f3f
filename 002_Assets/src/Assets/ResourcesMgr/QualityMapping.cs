/*
 * Parse builds one Quality per qualities/quality element. It takes id and sprite from the
 * attributes and the name from the element's text, which is kept untrimmed.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 品质底框表（Mapping.xml：qualities/quality@id @sprite）
    /// </summary>
    public class QualityMapping : BaseMapping<QualityMapping.Quality>
    {
        public void Parse(XmlDocument doc)
        {
            list = new List<Quality>();
            // Mapping.GetColorByString reads the color attribute from this same element path.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("qualities/quality"))
            {
                list.Add(new Quality
                {
                    id = node.Attributes["id"].Value,
                    sprite = node.Attributes["sprite"].Value,
                    name = node.InnerText,
                });
            }
        }

        public class Quality : MappingItem
        {
            public string sprite;
            public string name;
        }
    }
}
