/*
 * Resource info data: two lists, one of ores and one of resources. Each entry holds a numeric type
 * and a count. On first read it looks up its XML mapping node by that type, caches the node, and
 * reads the icon path and name from the node's attributes.
 */
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class ResourceInfoModel : ModelBase
    {
        public class Ore
        {
            /// <summary>
            /// Reads data shaped as [type, count]. Any further elements are ignored.
            /// </summary>
            public Ore(JArray data)
            {
                this.iType = (int)data[0];
                this.iCount = (int)data[1];
            }
            public int iType;
            private XmlNode _data;
            /// <summary>
            /// Looks up the OreIcons entry keyed by iType's text on first use and keeps it. A null
            /// result is retried on the next read. Changing iType later does not refresh a cached
            /// node.
            /// </summary>
            private XmlNode data
            {
                get
                {
                    if (_data == null)
                    {
                        _data = Mapping.GetMapping(Mapping.XmlFile.OreIcons, "ores/ore", this.iType.ToString(), true);
                    }
                    return this._data;
                }
            }
            public string sSrc
            {
                get
                {
                    // Prefixes the entry's iconId attribute with Ores/OreSprites/.
                    return string.Format("Ores/OreSprites/{0}", this.data.Attributes["iconId"].Value);
                }
            }
            public string sName
            {
                get
                {
                    return this.data.Attributes["name"].Value;
                }
            }

            public int iCount;
        }

        /// <summary>
        /// Has no constructor, so the caller sets iType and iCount. iType must be set before sSrc
        /// or sName is first read, because the node is cached.
        /// </summary>
        public class Resource
        {
            public int iType;
            private XmlNode _data;
            private XmlNode data
            {
                get
                {
                    if (this._data == null)
                    {
                        this._data = Mapping.GetMapping(Mapping.XmlFile.Mapping, "resources/resource", this.iType.ToString(), true);
                    }
                    return this._data;
                }
            }
            public string sSrc
            {
                get
                {
                    // Returns the icon attribute as stored, without the path prefix that Ore adds.
                    return this.data.Attributes["icon"].Value;
                }
            }
            public string sName
            {
                get
                {
                    return this.data.Attributes["name"].Value;
                }
            }
            public int iCount;
        }
        public List<ResourceInfoModel.Ore> oreList = new List<ResourceInfoModel.Ore>();
        public List<ResourceInfoModel.Resource> resourceList = new List<ResourceInfoModel.Resource>();
    }
}
