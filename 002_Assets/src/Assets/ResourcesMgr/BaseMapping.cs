/*
 * Keeps a list of items keyed by string id; subclasses fill the list, and Get and GetList read it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 配表基类：子类在Parse(XmlDocument)中填充list，Singleton按xmlPath读入XML
    /// </summary>
    public class BaseMapping<T> where T : MappingItem
    {
        protected List<T> list = new List<T>();

        //配表所在的XML，默认是Mapping总表
        public virtual string xmlPath
        {
            get { return Mapping.GetPath(Mapping.XmlFile.Mapping); }
        }

        public T Get(string id, bool logMissing = false)
        {
            // Linear search: with duplicate ids the first match wins, and a missing id returns
            // null, with a warning only when logMissing is set.
            T item = list.Find(n => n.id == id);
            if (item == null && logMissing)
            {
                Debug.LogWarning(GetType().Name + ": no item " + id);
            }
            return item;
        }

        public List<T> GetList()
        {
            // Returns the list itself, so changes made by callers change the mapping.
            return list;
        }
    }
}
