/*
 * Rocks the object about its local z axis along a sine wave while wiggling is on, and restores the
 * identity rotation when stopped.
 */
using UnityEngine;

namespace Game
{
    //像iOS桌面排序时那样左右摇晃图标
    public class IOSWiggle : MonoBehaviour
    {
        public float angle = 3f;
        public float speed = 30f;
        [HideInInspector]
        public bool isWiggling;

        private float phase;

        public void StartWiggling()
        {
            isWiggling = true;
            // A random start phase keeps several wiggling icons out of step with each other.
            phase = Random.Range(0f, Mathf.PI * 2);
        }

        public void StopWiggling()
        {
            isWiggling = false;
            // Any rotation the object had before wiggling is not restored; it ends unrotated.
            transform.localRotation = Quaternion.identity;
        }

        void Update()
        {
            if (isWiggling)
            {
                // With angle 3 the object swings between -3 and +3 degrees. With speed 30 it
                // completes one cycle about every 0.21 seconds (2π/30).
                transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Sin(Time.time * speed + phase));
            }
        }
    }
}
