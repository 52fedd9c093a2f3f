/*
 * Holds battle-report rows built from positional server arrays. Each row's elapsed time is turned
 * into a coarse, localized string on demand.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TianTiReportModel : ModelBase
    {
        public List<TianTiReportItem> list;

        public class TianTiReportItem
        {
            public string iconid;
            public string id;
            public string name;
            public int rankChange;
            public bool winFlag;
            public string familyName;
            public int power;
            /// <summary>
            /// Elapsed time in milliseconds, read from position 0.
            /// </summary>
            long _time;

            /// <summary>
            /// The positions are 0 time, 1 win flag, 2 rank change, 3 name, 4 icon id, 5 power, 6
            /// family name and 7 id. A JSON value of the wrong type at any position makes its cast
            /// throw.
            /// </summary>
            public TianTiReportItem(JArray data)
            {
                _time = (long)data[0];
                winFlag = (bool)data[1];
                rankChange = (int)data[2];
                name = (string)data[3];
                iconid = (string)data[4];
                power = (int)data[5];
                familyName = (string)data[6];
                id = (string)data[7];
            }

            /// <summary>
            /// Picks the largest whole unit that is at least one, counting a month as 30 days. For
            /// example, 90,000,000 ms is 25 hours, or about 1.04 days, so the "ntianqian" format
            /// gets 1. Anything under one hour, including zero or negative values, returns the
            /// "ganggang" text.
            /// </summary>
            public string time
            {
                get
                {
                    float hours = _time / 1000f / 60f / 60f;
                    float days = hours / 24f;
                    float months = days / 30f;
                    if (Mathf.FloorToInt(months) >= 1)
                    {
                        return string.Format(Localization.Get("nyueqian"), Mathf.FloorToInt(months));
                    }
                    if (Mathf.FloorToInt(days) >= 1)
                    {
                        return string.Format(Localization.Get("ntianqian"), Mathf.FloorToInt(days));
                    }
                    if (Mathf.FloorToInt(hours) >= 1)
                    {
                        return string.Format(Localization.Get("nxiaoshiqian"), Mathf.FloorToInt(hours));
                    }
                    return Localization.Get("ganggang");
                }
            }
        }
    }
}
