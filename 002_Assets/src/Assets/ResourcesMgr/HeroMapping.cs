/*
 * Parse turns each heroes/hero element of the given document into a Hero with its id and sprite
 * attributes, and replaces any earlier list. Mapping.GetRoleMapping looks these entries up by id.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 角色形象表（Mapping.xml：heroes/hero@id @sprite），sprite为Roles下的形象目录
    /// </summary>
    public class HeroMapping : BaseMapping<HeroMapping.Hero>
    {
        public void Parse(XmlDocument doc)
        {
            list = new List<Hero>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("heroes/hero"))
            {
                list.Add(new Hero
                {
                    id = node.Attributes["id"].Value,
                    sprite = node.Attributes["sprite"].Value,
                });
            }
        }

        public class Hero : MappingItem
        {
            public string sprite;
        }
    }
}
