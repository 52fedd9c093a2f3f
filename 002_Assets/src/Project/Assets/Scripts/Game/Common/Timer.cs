/*
 * Runs named countdowns from one lazily created GameObject kept across scene loads, whose Update
 * checks every entry against Time.time. AddTimer registers or replaces an entry by id,
 * SetTimerSecond moves its end, and RemoveTimer drops it without onEnd. An entry calls onTick with
 * the whole seconds left each interval, and at the end onTick(0) then onEnd(0).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 按名字管理的倒计时：每隔interval秒回调一次剩余秒数，到时回调结束函数。
    /// 由自己创建的GameObject上的Update驱动。
    /// </summary>
    public class Timer : MonoBehaviour
    {
        private class Entry
        {
            public float endTime;
            public float interval;
            public float nextTick;
            public TimerCallBack onTick;
            public TimerCallBack onEnd;
        }

        private static Timer runner;
        private static readonly Dictionary<string, Entry> timers = new Dictionary<string, Entry>();

        private static void EnsureRunner()
        {
            if (runner == null)
            {
                runner = new GameObject("Timer").AddComponent<Timer>();
                DontDestroyOnLoad(runner.gameObject);
            }
        }

        public static void AddTimer(string id, int second, TimerCallBack onTick, TimerCallBack onEnd = null, float interval = 1f)
        {
            EnsureRunner();
            float now = Time.time;
            // An existing id is overwritten and its onEnd never runs, and a non-positive interval
            // becomes 1. Five seconds from time 0 ticks about 4, 3, 2, 1, then gives 0 and the end
            // call at 5 s.
            timers[id] = new Entry
            {
                endTime = now + second,
                interval = interval > 0 ? interval : 1f,
                nextTick = now + (interval > 0 ? interval : 1f),
                onTick = onTick,
                onEnd = onEnd,
            };
        }

        public static void RemoveTimer(string id)
        {
            if (id != null)
            {
                timers.Remove(id);
            }
        }

        public static void SetTimerSecond(string id, int second)
        {
            Entry entry;
            if (id != null && timers.TryGetValue(id, out entry))
            {
                entry.endTime = Time.time + second;
            }
        }

        void Update()
        {
            float now = Time.time;
            // Callbacks may add or remove timers, so the loop walks a copy and skips entries that
            // an earlier callback this frame removed or replaced.
            foreach (var pair in timers.ToList())
            {
                Entry entry = pair.Value;
                Entry current;
                if (!timers.TryGetValue(pair.Key, out current) || current != entry)
                {
                    continue;
                }
                if (now >= entry.endTime)
                {
                    // Removed first so the callbacks can reuse the id.
                    timers.Remove(pair.Key);
                    //最后一次回调剩余0秒，再回调结束
                    if (entry.onTick != null)
                    {
                        entry.onTick(new TimerArgs { Second = 0 });
                    }
                    if (entry.onEnd != null)
                    {
                        entry.onEnd(new TimerArgs { Second = 0 });
                    }
                }
                else if (now >= entry.nextTick)
                {
                    entry.nextTick += entry.interval;
                    // After a long frame the schedule resyncs instead of firing the missed ticks
                    // in a burst.
                    if (entry.nextTick <= now)
                    {
                        entry.nextTick = now + entry.interval;
                    }
                    if (entry.onTick != null)
                    {
                        // Rounded up: 2.3 s left reports 3.
                        entry.onTick(new TimerArgs { Second = Mathf.CeilToInt(entry.endTime - now) });
                    }
                }
            }
        }
    }
}
