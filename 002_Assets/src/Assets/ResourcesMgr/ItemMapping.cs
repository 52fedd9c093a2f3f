/*
 * Reads item icon rows. xmlPath points at the Items file through Mapping.GetPath, so the file
 * comes from the current language folder. Parse maps every item element directly under the root to
 * an Item, storing its spriteName attribute in sprite.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 道具图标表（Items.xml：item@id @spriteName）
    /// </summary>
    public class ItemMapping : BaseMapping<ItemMapping.Item>
    {
        public override string xmlPath
        {
            get { return Mapping.GetPath(Mapping.XmlFile.Items); }
        }

        public void Parse(XmlDocument doc)
        {
            list = new List<Item>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("item"))
            {
                list.Add(new Item
                {
                    id = node.Attributes["id"].Value,
                    sprite = node.Attributes["spriteName"].Value,
                });
            }
        }

        public class Item : MappingItem
        {
            public string sprite;
        }
    }
}
