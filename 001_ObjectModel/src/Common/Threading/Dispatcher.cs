/*
 * Worker threads call Dispatch, and Update calls Pump each frame to run the queued actions in
 * order on the main thread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrireTix.Common.Threading
{
    // Queues actions from worker threads and runs them on the main thread in its Update.
    public class Dispatcher : MonoBehaviour
    {
        private readonly Queue<Action> mQueue = new Queue<Action>();

        public void Dispatch(Action action)
        {
            lock (mQueue)
            {
                mQueue.Enqueue(action);
            }
        }

        public void Pump()
        {
            while (true)
            {
                Action action;
                // The lock covers only the dequeue, and the action runs outside it. An action can
                // therefore dispatch more work without deadlocking, and that work runs in the same
                // Pump.
                lock (mQueue)
                {
                    if (mQueue.Count == 0)
                    {
                        return;
                    }
                    action = mQueue.Dequeue();
                }
                action();
            }
        }

        void Update()
        {
            Pump();
        }
    }
}
