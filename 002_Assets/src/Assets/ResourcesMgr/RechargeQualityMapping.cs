/*
 * Parses rechargequalities/rechargequality elements into Quality entries of id and sprite,
 * replacing the list on each call. The nested Quality is a separate type from
 * QualityMapping.Quality.
 */
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 充值奖励品质框表（Mapping.xml：rechargequalities/rechargequality@id @sprite）
    /// </summary>
    public class RechargeQualityMapping : BaseMapping<RechargeQualityMapping.Quality>
    {
        /// <summary>
        /// Static shortcut that forwards to Singleton&lt;RechargeQualityMapping&gt;.It, so callers
        /// can write RechargeQualityMapping.It.
        /// </summary>
        public static RechargeQualityMapping It
        {
            get { return Singleton<RechargeQualityMapping>.It; }
        }

        public void Parse(XmlDocument doc)
        {
            list = new List<Quality>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("rechargequalities/rechargequality"))
            {
                list.Add(new Quality
                {
                    id = node.Attributes["id"].Value,
                    sprite = node.Attributes["sprite"].Value,
                });
            }
        }

        public class Quality : MappingItem
        {
            public string sprite;
        }
    }
}
