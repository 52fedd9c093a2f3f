/*
 * Sends module requests to the game server and hands the replies back to callers and to broadcast
 * listeners. Post and Get pack a module's parameters into a JSON string led by a per-session
 * channel id, then start a coroutine on the single instance It. _Post XORs the body (gzipping it
 * first when enabled), polls the WWW request against timeOut, retries once after a failure, and
 * otherwise decodes the reply and passes the text to Receive. While requests are pending, a
 * per-module dictionary of waiting-view coroutines decides when the waiting view may close. Awake
 * must run before any request, because the request and enable/disable methods all dereference It.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.GZip;
using System.Security.Cryptography;

namespace Game
{
    public class NetWork : MonoBehaviour
    {
        /// <summary>
        /// Set in _init when the component wakes, and overwritten by any later instance, so the
        /// last NetWork to wake serves every static call.
        /// </summary>
        public static NetWork It;

        /// <summary>
        /// Put at the front of every packed request, and replaced with a fresh GUID by _init and
        /// ResetKey.
        /// </summary>
        private static string channelId;
        /// <summary>
        /// Shared across all modules: one failure triggers an automatic retry, and the next failure
        /// shows the relogin alert. Each later success on a module listed in errorModules lowers it
        /// again, but never below zero.
        /// </summary>
        private int iReconnectCount = 0;
        private bool networkFlag = true;
        // 模块ID : 正在等待服务器返回数据的协程队列
        private Dictionary<int, List<Coroutine>> waitingCoroutineDic = new Dictionary<int, List<Coroutine>>();
        private List<int> errorModules = new List<int>(); //有过错误的模块，已经提示用户是否重试，网络却链接上了，需要一个清除机制

        public static void DisableNetWork()
        {
            It.networkFlag = false;
        }

        public static void EnableNetWork()
        {
            It.networkFlag = true;
        }
        /// <summary>
        /// Seconds _Post waits before it treats a request as timed out; it also caps the delay
        /// before the waiting view appears.
        /// </summary>
        public static float timeOut
        {
            get
            {
                return 20f;
            }
        }
        /// <summary>
        /// Applied with xor to each _Post request body and to each reply; its UTF-8 bytes are
        /// encoded again on every use.
        /// </summary>
        private static string key = "XOR_KEY_PLACEHOLDER";

        public static string WebHost
        {
            // Only this class reads the server address, but any code may set it.
            private get;
            set;
        }

        public static string CenterHost
        {
            get
            {
                return Singleton<ConfigMapping>.It.userCenter;
            }
        }

        void Awake()
        {
            _init();
        }

        void _init()
        {
            It = this;
            channelId = System.Guid.NewGuid().ToString();
        }

        public static void ResetKey()
        {
            channelId = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Expects a JSON array whose element 0 is the module id. It stores the array under "data"
        /// and the id under "moduleId" in jn, removes the id from the array, then calls ac and
        /// broadcasts to the module's notify listeners.
        /// </summary>
        private static void Receive(string text, Action<JObject> ac, JObject jn)
        {
            var receiveText = string.Empty;
            int endIndex = Mathf.Min(text.Length, 6500);
            receiveText = text.Substring(0, endIndex);
            // Text that is not a JSON array throws here, and the exception leaves the calling
            // coroutine.
            JArray jsonArray = JArray.Parse(text);
            int moduleId = (int)jsonArray[0];
            Module module = Modules.GetModule(moduleId);
            jn["data"] = jsonArray;
            jn["moduleId"] = moduleId;
            if (jsonArray.Count > 0)
            {
                jsonArray.RemoveAt(0);
            }

            if (ac != null)
            {
                // Module 886 never reaches the callback, and module 887 reaches it only when
                // element 1 of jn["data"] is not -1. Every other module gets the callback whenever
                // one was passed.
                if (moduleId != 886)
                {
                    if (moduleId == 887)
                    {
                        if ((int)jn["data"][1] != -1)
                        {
                            ac(jn);
                        }
                    }
                    else
                    {
                        ac(jn);
                    }

                }
            }
            // The broadcast does not depend on ac, so listeners hear a reply even when the caller
            // passed no callback.
            if (module != null
                && module.notify != null)
            {
                Messenger.Broadcast<JObject>(module.notify, jn);
            }
        }

        /// <summary>
        /// With enableInterval, a repeat call within 0.5 s of unscaled time is dropped unless the
        /// module is HeartBeatModule. For example, with postTime at 10.0, a call at 10.3 sends
        /// nothing, while a call at 10.6 sends and sets postTime to 10.6. Any exception thrown
        /// while packing is swallowed, so nothing is sent and no callback runs.
        /// </summary>
        public static void Post(Module module,
                                         JArray paramStrings,
                                         float delayTime = 1.0f,
                                         Action<JObject> echo = null,
                                         bool enableInterval = false)
        {
            if (!It.networkFlag)
                return;

            try
            {
                if (!enableInterval
                    || module.postTime == null
                    || Time.unscaledTime - module.postTime > 0.5f
                    || module == Modules.HeartBeatModule)
                {
                    module.postTime = Time.unscaledTime;

                    // _PackParam inserts into paramStrings itself, so the caller's array is
                    // changed by this call.
                    var param = It._PackParam(module, paramStrings);
                    var url = WebHost;
                    var postData = new JObject();
                    postData["postData"] = paramStrings;
                    It.StartCoroutine(It._Post(param,
                                            url,
                                            module.module,
                                            delayTime,
                                            echo,
                                            postData));
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Unlike Post, this has no interval check, no waiting view and no callback; replies reach
        /// only the module's notify broadcast.
        /// </summary>
        public static void Get(Module module,
                                        JArray paramStrings,
                                        float delayTime = 1.0f)
        {
            if (!It.networkFlag)
                return;

            var param = It._PackParam(module, paramStrings);
            var url = WebHost;

            It.StartCoroutine(It._Get(param, url, module.module));
        }

        public static byte[] CreateGZipBytes(string str)
        {
            MemoryStream ms = new MemoryStream();
            GZipOutputStream gzstream = new GZipOutputStream(ms);
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(str);
            gzstream.Write(bs, 0, bs.Length);
            // The gzip stream must be closed before ToArray so that its trailer is written into
            // ms.
            gzstream.Close();
            return ms.ToArray();
        }

        public static byte[] ReadGZipBytes(byte[] bs)
        {
            GZipInputStream gzi = new GZipInputStream(new MemoryStream(bs));
            MemoryStream re = new MemoryStream();
            int count = 0;
            byte[] data = new byte[bs.Length];
            // Reads in chunks the size of the compressed input until Read returns 0, collecting
            // the output in re.
            while ((count = gzi.Read(data, 0, data.Length)) > 0)
            {
                re.Write(data, 0, count);
            }
            return re.ToArray();
        }

        //let's xor it so anyone cares about info not easier to get.
        public static void xor(byte[] bs, byte[] ks)
        {
            // XORs in place, reusing the key by index modulo its length; with a 3-byte key, byte 4
            // uses ks[1]. Running it twice restores the input, which is why _Post uses the same
            // call on the request and on the reply. A null or empty key leaves the bytes
            // unchanged.
            if (ks != null && ks.Length > 0)
            {
                int ksl = ks.Length;
                int bsl = bs.Length;
                for (var k = 0; k < bsl; k++)
                {
                    bs[k] = (byte)(bs[k] ^ ks[k % ksl]);
                }
            }
        }

        /// <summary>
        /// When true, outgoing bodies are gzipped and then XORed, and replies are XORed back and
        /// then gunzipped; the server must use the same setting.
        /// </summary>
        public static bool IsWithGZip = false;

        private IEnumerator _Post(string strParams,
                                        string url,
                                        int moduleId,
                                        float delayTime,
                                        Action<JObject> ac,
                                        JObject data)
        {
            if (!It.networkFlag)
                yield break;

            // The waiting view appears after the smaller of delayTime and timeOut, for example
            // after 1 s by default.
            this.HandleWatingView(moduleId, Math.Min(delayTime, timeOut));
            byte[] byteStream;
            if (IsWithGZip)
                byteStream = CreateGZipBytes(strParams);
            else
                byteStream = System.Text.Encoding.UTF8.GetBytes(strParams);

            xor(byteStream, System.Text.Encoding.UTF8.GetBytes(key));

            WWW www = new WWW(url + "/new", byteStream);
            Module module = Modules.GetModule(moduleId);
            float timeStamp = Time.time;
            bool timeOutFlag = false;
            // The timeout is measured in scaled game time (Time.time), checked once per frame.
            while (!www.isDone)
            {
                if (Time.time > timeStamp + timeOut)
                {
                    timeOutFlag = true;
                    break;
                }

                yield return null;
            }
            // Runs before the error handling, so each attempt releases the waiting entry it added;
            // a retry adds a new one through HandleWatingView.
            HandleWatingViewCallBack(module.module);
            if (!string.IsNullOrEmpty(www.error)
                || timeOutFlag)
            {
                // 登录界面去掉提示
                if (LoginViewCtrl.loginViewCtrl == null)
                {
                    AlertCtrl ct = Global.It.WindowMgr.Get<AlertCtrl>("NetworkAlert");
                    // When no NetworkAlert window is open, the waiting view and every pending wait
                    // entry are cleared before the retry or the alert.
                    if (ct == null)
                    {
                        Global.It.StopCoroutine("ShowWating");
                        WaitingCtrl.Close("watting");
                        waitingCoroutineDic.Clear();
                    }
                    // The retry reuses the same packed string, callback and data. Once the shared
                    // count has reached 1, the network is disabled until the player confirms the
                    // alert, which resets the count and logs in again.
                    if (iReconnectCount < 1)
                    {
                        PopMessageCtrl.Show("网络不给力" + (timeOutFlag ? "呀" : "哟") + "，正努力加载中...");
                        It.StartCoroutine(It._Post(strParams, url, module.module, delayTime, ac, data));
                        errorModules.Add(moduleId);
                        iReconnectCount++;
                    }
                    else
                    {
                        DisableNetWork();
                        AlertCtrl.ShowWidthId("NetworkAlert", string.Format("[FFFFFF]{0}[-]", "网络很不给力啊，亲重新登录游戏！"), () =>
                        {
                            data["postData"] = null;
                            iReconnectCount = 0;
                            LoginViewCtrl.Relogin();
                        });
                    }
                }
                else
                {
                    // On the login screen there is no retry: the request data is dropped and only
                    // the no-network alert is shown.
                    data["postData"] = null;
                    AlertCtrl.ShowWidthId("NetworkAlert", "[FFFFFF]没网络可用，亲检查网络后再试试[-]");
                }
            }
            else
            {
                // A success for a module that failed earlier undoes one retry count and removes
                // one of its entries from errorModules.
                if (errorModules.Contains(moduleId))
                {
                    iReconnectCount--;
                    if (iReconnectCount < 0)
                    {
                        iReconnectCount = 0;
                    }
                    var index = errorModules.IndexOf(moduleId);
                    errorModules.RemoveAt(index);
                }

                // Undoes the send steps in reverse order: first the XOR, then the gzip.
                var _bytes = www.bytes;
                xor(_bytes, System.Text.Encoding.UTF8.GetBytes(key));
                var _text = System.Text.Encoding.UTF8.GetString(IsWithGZip ? ReadGZipBytes(_bytes) : _bytes);
                Receive(_text, ac, data);
            }
        }

     
        private void ProcessError()
        {
        }

        private IEnumerator _Get(string strParams, string url, int moduleId)
        {
            string queryString = string.Format("params={0}", strParams);
            // The separator is chosen by looking at url, while the address is built from WebHost.
            // Get passes WebHost as url, so both refer to the same string. Request errors are
            // ignored.
            string address = WebHost
                    + (url.IndexOf("?") != -1 ? "&" : "?")
                    + queryString;
            var www = new WWW(address);

            yield return www;

            if (www.error != null)
            {
            }
            else
            {
                Receive(www.text, null, new JObject());
                www.Dispose();
            }
        }

        /// <summary>
        /// Sends form fields to a full url, with no XOR, channel id, waiting view or retry.
        /// errorCallback runs only when the request itself fails.
        /// </summary>
        public static void PostWithoutModule(string url, JObject paramsJObject = null, Action<JObject> an = null, Action errorCallback = null, bool showError = true)
        {
            if (!It.networkFlag)
                return;

            var wwwForm = new WWWForm();
            It._PackParamWithoutModule(paramsJObject, wwwForm);
            var postData = new JObject();
            postData["postData"] = paramsJObject;
            It.StartCoroutine(It._PostWithoutModule(wwwForm, url, an, postData, errorCallback, showError));
        }

        private IEnumerator _PostWithoutModule(WWWForm form, string url, Action<JObject> an, JObject jo, Action errorCallback, bool showError = true)
        {                        
            Hashtable header = form.headers;
            // Overrides the form's own content type before sending.
            header["Content-Type"] = "application/octet-stream;charset=utf-8";

            WWW www = new WWW(url, form.data, header);

            while (!www.isDone)
                yield return null;

            if (www.error != null)
            {
                if (errorCallback != null)
                    errorCallback();
                WaitingCtrl.Close(string.Empty);
                if (showError)
                    AlertCtrl.ShowWidthId("NetworkAlert", "[FFFFFF]没网络可用，亲检查网络后再试试[-]");
            }
            else
            {
                // An empty or unparsable reply becomes data {"successFlag": false}, so any reply
                // without a request error still reaches the callback.
                if (www.text == string.Empty)
                {
                    jo["data"] = new JObject()
                    { 
                        {"successFlag",false}
                    };
                    if (an != null)
                        an(jo);
                }
                else
                {
                    try
                    {
                        var jsonArray = JObject.Parse(www.text);
                        jo["data"] = jsonArray;
                        if (an != null)
                            an(jo);
                    }
                    catch (System.Exception)
                    {
                        jo["data"] = new JObject()
                        { 
                            {"successFlag",false}
                        };
                        if (an != null)
                            an(jo);
                    }
                }

                www.Dispose();
                www = null;
                jo = null;
                form = null;
            }
        }

        #region 创建参数
        private void _PackParamWithoutModule(JObject moduleParams, WWWForm form)
        {
            if (moduleParams == null)
                return;

            foreach (var item in moduleParams)
            {
                // Each value is cast to string, so the values must be JSON primitives; nulls and
                // empty strings become empty fields.
                if (string.IsNullOrEmpty((string)item.Value))
                    form.AddField(item.Key, string.Empty);
                else
                    form.AddField(item.Key, (string)item.Value);
            }
        }

        /// <summary>
        /// A module without a list becomes [channelId, module, ...params]: for example, id "c",
        /// module 5 and params [1,"a"] give "c",5,1,"a". A module with a list becomes ["M", module,
        /// [[channelId, sub.module, ...p0], ...]], and an empty array is added for each submodule
        /// that has no parameters.
        /// </summary>
        private string _PackParam(Module module, JArray moduleParams)
        {
            if (module.list != null)
            {
                var nestedParam = new JArray
                {
                    "M",
                    module.module,
                    new JArray()
                };

                for (int j = 0; j < module.list.Length; j++)
                {
                    JArray submoduleParam;
                    if (j >= moduleParams.Count)
                    {
                        submoduleParam = new JArray();
                        moduleParams.Add(submoduleParam);
                    }
                    else
                        submoduleParam = moduleParams[j] as JArray;
                    var submodule = module.list[j];
                    submoduleParam.Insert(0, submodule.module);
                    submoduleParam.Insert(0, channelId);
                    ((JArray)nestedParam[2]).Add(submoduleParam);
                }
                moduleParams = nestedParam;
            }
            else
            {
                moduleParams.Insert(0, module.module);
                moduleParams.Insert(0, channelId);
            }

            string param = moduleParams.ToString(Newtonsoft.Json.Formatting.None);

            // Strips the outer brackets, so the server receives a bare comma-separated list.
            return param.Substring(1, param.Length - 2);
        }
        #endregion

        private void HandleWatingView(int module, float delayTime)
        {
            // Module 1111 never shows the waiting view and is skipped here and in the callback.
            if (module == 1111)
                return;

            List<Coroutine> moduleCoroutineList;
            if (waitingCoroutineDic.ContainsKey(module))
                moduleCoroutineList = waitingCoroutineDic[module];
            else
            {
                moduleCoroutineList = new List<Coroutine>();
                waitingCoroutineDic.Add(module, moduleCoroutineList);
            }
            // Every request restarts ShowWating with its own delay and adds one entry to its
            // module's list.
            Global.It.StopCoroutine("ShowWating");
            WaitingCtrl.Close("watting");
            moduleCoroutineList.Add(Global.It.StartCoroutine("ShowWating", delayTime));
        }

        private void HandleWatingViewCallBack(int module)
        {
            if (module == 1111)
                return;

            // The view closes only when this call empties the dictionary. With modules 3 and 7
            // pending, a reply for 3 takes the count from 2 to 1 and the view stays open; a reply
            // for 7 takes it to 0 and the view closes.
            int waitingCount = waitingCoroutineDic.Count;
            //多个模块的协程同时在等待服务器返回（某模块协成会提前关闭），只有所有模块的协程都关闭了，界面才能关闭
            if (waitingCoroutineDic.ContainsKey(module))
            {
                var moduleCoroutineList = waitingCoroutineDic[module];
                if (moduleCoroutineList.Count > 0)
                    moduleCoroutineList.RemoveAt(0);
                if (moduleCoroutineList.Count == 0)
                    waitingCoroutineDic.Remove(module);
            }

            if (waitingCount > 0 && waitingCoroutineDic.Count == 0)
            {
                Global.It.StopCoroutine("ShowWating");
                WaitingCtrl.Close("watting");
            }
        }
    }
}
