/*
 * Holds the list of game functions built from server arrays. Callers can look one up, test for it,
 * remove it or ask the server to enable it. Each Function's type is its id cast to FunctionEnum,
 * and every lookup goes by that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class FunctionModel : ModelBase
    {

        public enum FunctionEnum : int
        {
            Temple = 1,
            ShangHui = 2,
            ZhuanSheng = 3,
            RongHe = 4,
            GongFang = 58,
        }

        public class Function : ModelBase
        {

            public int iId;
            public FunctionEnum type;
            public string sName;
            public string sIconId;
            public string sDesc;
            public int iMoney;

            /// <summary>
            /// Reads id, name, icon, description and money from indices 0 to 4.
            /// </summary>
            public Function(JArray data)
            {
                iId = (int)data[0];
                sName = (string)data[1];
                sIconId = (string)data[2];
                sDesc = (string)data[3];
                iMoney = (int)data[4];
                // The type comes from the id, so id 58 becomes GongFang. Ids without a named value
                // are still cast and kept.
                type = (FunctionEnum)iId;
            }
            public Function() { }
        }

        public static FunctionModel instance;
        public List<Function> list;
        private FunctionEnum functionToOpen;

        /// <summary>
        /// Builds one Function per element. Every element must itself be a JArray, or the foreach
        /// cast throws.
        /// </summary>
        public FunctionModel(JArray data)
        {
            list = new List<Function>();
            foreach (JArray o in data)
            {
                list.Add(new Function(o));
            }
        }

        public bool IsDisabled(FunctionEnum en)
        {
            // Returns true when the list holds a function of that type, and false when none
            // matches.
            return list.FirstOrDefault(n => n.type == en) != null;
        }

        /// <summary>
        /// Returns the first match, or null when none matches.
        /// </summary>
        public Function GetFunction(FunctionEnum en)
        {
            return list.FirstOrDefault(n => n.type == en);
        }

        /// <summary>
        /// Removes only the first match, so any duplicates of the same type remain.
        /// </summary>
        public void RemoveFunction(FunctionEnum en)
        {
            Function func = list.FirstOrDefault(n => n.type == en);
            if (func != null)
            {
                list.Remove(func);
            }
        }

        /// <summary>
        /// Records the requested function and posts its int value as a one-element array. The
        /// caller's action goes to NetWork.Post as its callback.
        /// </summary>
        public void EnableFunction(FunctionEnum en,Action<JObject> ac)
        {
            functionToOpen = en;
            Action<JObject> onSuccessAction = ac;
            NetWork.Post(Modules.EnableFunction, new JArray((int)en), 1, onSuccessAction, false);
        }
    }

}
