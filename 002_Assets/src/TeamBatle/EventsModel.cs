/*
 * Static state shared by every instance: a queue of pending event arrays, a guide flag and the
 * last completed event id.
 */
using System.Collections.Generic;

namespace Game
{
    class EventsModel : ModelBase
    {
        /// <summary>
        /// Queue order: arrays come out in the order they were enqueued.
        /// </summary>
        public static Queue<Newtonsoft.Json.Linq.JArray> EventsDataQueue = new Queue<Newtonsoft.Json.Linq.JArray>();
        public static bool GuideInted = false;
        public static string CompletedEventId = string.Empty;

        public enum EventEffectTypes
        {
            /// <summary>
            /// Explicit values, so integers cast to this enum map to these names.
            /// </summary>
            CopyOpened = 4,
            WeaponGeted = 5
        }
    }
}
