/*
 * Lazily creates one shared T on the first read of It. When T has a public Parse(XmlDocument)
 * method and a public xmlPath property, the instance is filled by loading that path from Resources
 * as a TextAsset and passing the parsed XML to Parse. Types lacking either member are only
 * constructed. A missing data file logs an error and leaves the instance unparsed.
 */
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 单例：第一次访问时创建；配表类（有Parse(XmlDocument)和xmlPath）同时从Resources读入XML并解析
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T it;

        public static T It
        {
            get
            {
                if (it == null)
                {
                    it = new T();
                    Load(it);
                }
                return it;
            }
        }

        private static void Load(T obj)
        {
            var parse = typeof(T).GetMethod("Parse", new[] { typeof(XmlDocument) });
            var path = typeof(T).GetProperty("xmlPath");
            if (parse == null || path == null)
            {
                return;
            }
            string res = (string)path.GetValue(obj, null);
            var textAsset = Resources.Load(res, typeof(TextAsset)) as TextAsset;
            if (textAsset == null)
            {
                Debug.LogError("Singleton<" + typeof(T).Name + ">: no data file " + res);
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(textAsset.text);
            parse.Invoke(obj, new object[] { doc });
        }
    }
}
