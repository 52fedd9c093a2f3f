/*
 * The static timeout captures Time.fixedTime once, during static initialization, and is never
 * refreshed.
 */
using UnityEngine;

namespace Game
{
    public class CallInlineInfoModel
    {
        public static float timeout = Time.fixedTime;
    }
}
