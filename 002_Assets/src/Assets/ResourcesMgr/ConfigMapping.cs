/*
 * Holds the client settings read from one XML document. Parse pulls four child elements of the
 * root, trims their text and stores it in public fields, turning the channel text into a
 * ChannnelTye value. Mapping.GetPath reads dataLanguagePath through Singleton<ConfigMapping>.It,
 * so data paths include the language folder only once Parse has filled it.
 */
using System;
using System.Xml;

namespace Game
{
    /// <summary>
    /// 客户端配置（Resources/Config.xml）：用户中心地址、渠道、配表语言目录
    /// </summary>
    public class ConfigMapping
    {
        public enum ChannnelTye
        {
            Android,
            IOS,
            PC,
            GooglePlay,
            I4,
            AnySDK,
            UC,
            Vivo,
            HuaWei
        }

        public static ConfigMapping It
        {
            get { return Singleton<ConfigMapping>.It; }
        }

        public string userCenter;
        public string gmCenter;
        public ChannnelTye currentChannnelType;
        public string dataLanguagePath = string.Empty;

        public string xmlPath
        {
            get { return "Config"; }
        }

        public void Parse(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            userCenter = root.SelectSingleNode("userCenter").InnerText.Trim();
            gmCenter = root.SelectSingleNode("gmCenter").InnerText.Trim();
            // Each of the four elements must exist, because a missing one makes SelectSingleNode
            // return null and reading InnerText throws. Text that matches no ChannnelTye member
            // makes Enum.Parse throw.
            currentChannnelType = (ChannnelTye)Enum.Parse(typeof(ChannnelTye), root.SelectSingleNode("channel").InnerText.Trim());
            dataLanguagePath = root.SelectSingleNode("dataLanguagePath").InnerText.Trim();
        }
    }
}
