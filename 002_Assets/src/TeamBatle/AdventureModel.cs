/*
 * Static fields share the adventure scene controller, world and role objects, plus a start-flush
 * flag, across all instances.
 */
using UnityEngine;

namespace Game
{
    class AdventureModel : ModelBase
    {
        public static AdventureSceneController SceneCtrl;
        public static GameObject World;
        public static GameObject AdventureRoles;
        public static bool ShowStartFlush = true;
    }
}
