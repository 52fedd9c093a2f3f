using System;
using System.Threading;
using UnityEngine;

namespace BrireTix.Common.Threading
{
    // Runs one action on a background thread each time it is started; can be started again once a run has finished.
    public class ActionThread
    {
        private readonly Action mAction;
        private Thread mThread;
        private volatile bool mAborted;

        public ActionThread(Action action)
        {
            mAction = action;
        }

        public bool IsAlive
        {
            get { return mThread != null && mThread.IsAlive; }
        }

        public void Start()
        {
            if (mAborted || IsAlive)
            {
                return;
            }

            mThread = new Thread(Run);
            mThread.IsBackground = true;
            mThread.Start();
        }

        // A running pass is left to finish (threads cannot be killed); the thread is never started again.
        public void Abort()
        {
            mAborted = true;
        }

        private void Run()
        {
            try
            {
                mAction();
            }
            catch (Exception e)
            {
                Debug.LogError("ActionThread: " + e);
            }
        }
    }
}
