/*
 * Builds the resource list from XML: each resources/resource node under the document root becomes
 * a Resource with its id, name and icon attribute values, in document order.
 */
using System.Collections.Generic;
using System.Xml;
using Game;

namespace Game
{
public class ResourceMapping : BaseMapping<ResourceMapping.Resource>
{
    #region 构造
    /// <summary>
    /// 构造
    /// </summary>
    public ResourceMapping()
    { }

    #endregion

    #region 对外函数

    public void Parse(XmlDocument doc)
    {
        XmlNodeList nodeList = doc.DocumentElement.SelectNodes("resources/resource");
        // Replaces any earlier list, so parsing twice keeps only the second document's entries.
        list = new List<Resource>();
        foreach (XmlNode node in nodeList)
        {
            Resource item = new Resource
            {
                id = node.Attributes["id"].Value,
                name = node.Attributes["name"].Value,
                sprite = node.Attributes["icon"].Value,
            };

            list.Add(item);

        }
    }

    #endregion
    #region 数据结构
    public class Resource : MappingItem
    {
        /// <summary>
        /// Holds the value of the icon attribute.
        /// </summary>
        public string sprite;
        public string name;
    }
    #endregion

}
}
