/*
 * Builds the effect list from the effects/effect elements of the document passed to Parse. Each
 * element becomes one Effect with its id, type and sound attributes, and every call replaces the
 * earlier list.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 特效表（Mapping.xml：effects/effect@id @type(2D|3D) @sound）
    /// </summary>
    public class EffectMapping : BaseMapping<EffectMapping.Effect>
    {
        public void Parse(XmlDocument doc)
        {
            list = new List<Effect>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("effects/effect"))
            {
                // The sound attribute is optional and becomes an empty string when absent. A
                // missing id or type attribute makes .Value throw.
                XmlAttribute sound = node.Attributes["sound"];
                list.Add(new Effect
                {
                    id = node.Attributes["id"].Value,
                    type = node.Attributes["type"].Value,
                    sound = sound != null ? sound.Value : string.Empty,
                });
            }
        }

        public class Effect : MappingItem
        {
            public string type;
            public string sound;
        }
    }
}
