/*
 * Holds what an activity list screen shows: the activity entries with their icons and types, three
 * button-visibility flags, and a static reward flag.
 */
using System.Collections.Generic;

namespace Game
{
    public class ActivityListModel : ModelBase
    {
        public class ActivityData
        {
            public string sIconId;
            public Activity type;
        }

        /// <summary>
        /// Static, so every instance shares it. It starts false.
        /// </summary>
        public static bool ReceivedSharedRewardToday = false;

        public List<ActivityData> list;
        public bool showShiLianBtn;
        public bool showAnswerQuestionBtn;
        public bool showAdventureInmilestoneBtn;
    }
}
