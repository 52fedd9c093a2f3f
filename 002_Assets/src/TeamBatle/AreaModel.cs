/*
 * Static area-scene controller and world object, shared across all instances.
 */
using UnityEngine;

namespace Game
{
    class AreaModel : ModelBase
    {
        public static AreaSceneController SceneCtrl;
        public static GameObject World;
    }
}
