/*
 * Parse maps every skills/skill element to a Skill. The id attribute is required and read
 * directly. The six presentation attributes go through Attr and become empty strings when absent,
 * so consumers see empty values rather than null.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 技能表现表（Mapping.xml：skills/skill，属性即字段名）
    /// </summary>
    public class SkillMapping : BaseMapping<SkillMapping.Skill>
    {
        public void Parse(XmlDocument doc)
        {
            list = new List<Skill>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("skills/skill"))
            {
                list.Add(new Skill
                {
                    id = node.Attributes["id"].Value,
                    screen_color = Attr(node, "screen_color"),
                    screen_sprite = Attr(node, "screen_sprite"),
                    before_hit_sprite = Attr(node, "before_hit_sprite"),
                    hit_sprite = Attr(node, "hit_sprite"),
                    hit_effect = Attr(node, "hit_effect"),
                    body_color = Attr(node, "body_color"),
                });
            }
        }

        /// <summary>
        /// Returns the attribute's value, or string.Empty when the node lacks that attribute. For
        /// example, a skill with no hit_effect attribute gets hit_effect set to an empty string.
        /// </summary>
        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr != null ? attr.Value : string.Empty;
        }

        public class Skill : MappingItem
        {
            public string screen_color;
            public string screen_sprite;
            public string before_hit_sprite;
            public string hit_sprite;
            public string hit_effect;
            public string body_color;
        }
    }
}
