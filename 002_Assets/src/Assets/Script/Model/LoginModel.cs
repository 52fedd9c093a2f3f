/*
 * Holds login state: the entered credentials, force-update flags, the full server list and a
 * static list of recently used servers kept in PlayerPrefs under "ServerList". Reading latelyList
 * loads that stored JSON, removes entries without a time stamp, rewrites or clears storage when it
 * removed any, and returns the rest newest first. Each Server turns its numeric status into a
 * localized label on demand.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Globalization;

namespace Game
{
    public class LoginModel : ModelBase
    {
        public string sUsername;
        public string sPassword;
        public string sUserid;
        public bool forceUpdate;
        public int forceStatus;
        /// <summary>
        /// Static, so every LoginModel instance shares one selected server id, which starts at 0.
        /// </summary>
        public static int CurrentServerId = 0;
        public List<Server> allList;
        /// <summary>
        /// Each read parses PlayerPrefs again and may write back to it. It returns null when
        /// nothing usable is stored.
        /// </summary>
        public static List<Server> latelyList
        {
            get
            {
                string latelyList = UnityEngine.PlayerPrefs.GetString("ServerList");
                if (latelyList == string.Empty)
                    return null;
                // The stored text keeps its quotes escaped as \", so they are unescaped before
                // parsing. The save below escapes them again in the same way.
                var list = JsonConvert.DeserializeObject<List<Server>>(latelyList.Replace("\\\"", "\""));
                //第3个版本以前登录的，不能用了，重新登录
                List<Server> listToRemove = new List<Server>();
                // Stale entries are gathered first and removed afterwards, because removing from
                // the list while ForEach walks it would disturb the walk.
                list.ForEach((n) =>
                {
                    if (string.IsNullOrEmpty(n.time))
                    {
                        listToRemove.Add(n);
                    }
                });
                if (listToRemove.Count > 0)
                {
                    listToRemove.ForEach((n) =>
                    {
                        list.Remove(n);
                    });
                    //还有数据
                    if (list.Count>0)
                    {
                        string result = JsonConvert.SerializeObject(list, Formatting.None).Replace("\"", "\\\"");
                        UnityEngine.PlayerPrefs.SetString("ServerList", result);
                    }
                    else
                    {
                        //清除数据
                        UnityEngine.PlayerPrefs.SetString("ServerList", string.Empty);
                        return null;
                    }
                }
                // Sorts newest first by parsing each time with the exact pattern yyyyMMddHHmmss. A
                // remaining time of any other shape makes ParseExact throw a FormatException.
                if (list != null)
                    return list.OrderByDescending(a => DateTime.ParseExact(a.time, "yyyyMMddHHmmss", CultureInfo.CurrentCulture)).ToList();
                return null;
            }
        }
        public string updateAddress;
        public string sdkData;

        public class Server
        {
            /// <summary>
            /// Splits the "serverstatus" localized text on '|' at every read. Status 0 to 5 picks
            /// the segment with that index, and any other value picks segment 6, so the text needs
            /// seven segments. For example, status 2 gives loc[2], while -1 or 9 gives loc[6].
            /// </summary>
            public string statusStr
            {
                get
                {
                    string result = string.Empty;
                    var loc = Localization.Get("serverstatus").Split('|');
                    switch (status)
                    {
                        case 0:
                            result = loc[0];
                            break;
                        case 1:
                            result = loc[1];
                            break;
                        case 2:
                            result = loc[2];
                            break;
                        case 3:
                            result = loc[3];
                            break;
                        case 4:
                            result = loc[4];
                            break;
                        case 5:
                            result = loc[5];
                            break;
                        default:
                            result = loc[6];
                            break;
                    }
                    return result;
                }
            }
            public int serverId;
            public int Gameid;
            public string servername;
            public string serveraddress;
            public int status;
            public string time;
        }
    }
}
