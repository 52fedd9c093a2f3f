using System;
using UnityEngine;

namespace BrireTix.Common.Threading
{
    // Creates worker threads and keeps the Dispatcher that brings their results back to the main thread.
    public static class ThreadUtility
    {
        private static Dispatcher sDispatcher;

        public static Dispatcher Dispatcher
        {
            get { return sDispatcher; }
        }

        // Called on the main thread: makes sure a live Dispatcher exists before any worker can dispatch to it.
        public static ActionThread CreateThread(Action action)
        {
            if (!sDispatcher)
            {
                sDispatcher = new GameObject("Fluvio Dispatcher").AddComponent<Dispatcher>();
            }

            return new ActionThread(action);
        }
    }
}
