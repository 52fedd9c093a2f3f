/*
 * Wraps one Messenger subscription. Each constructor adds the listener and keeps a closure that
 * removes the same notify and callback, so Unregister works for every callback type. A second
 * Unregister does nothing.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// 新手引导的消息监听，Unregister时注销
    /// </summary>
    class GuideEventListener
    {
        private System.Action unregister;

        public GuideEventListener(string notify, Callback callback)
        {
            Messenger.AddListener(notify, callback);
            // The closure captures the same delegate that was added, which is what lets the
            // removal match it.
            unregister = () => Messenger.RemoveListener(notify, callback);
        }

        public GuideEventListener(string notify, Callback<JObject> callback)
        {
            Messenger.AddListener<JObject>(notify, callback);
            unregister = () => Messenger.RemoveListener<JObject>(notify, callback);
        }

        public GuideEventListener(string notify, Callback<JArray> callback)
        {
            Messenger.AddListener<JArray>(notify, callback);
            unregister = () => Messenger.RemoveListener<JArray>(notify, callback);
        }

        public void Unregister()
        {
            if (unregister != null)
            {
                unregister();
                unregister = null;
            }
        }
    }
}
