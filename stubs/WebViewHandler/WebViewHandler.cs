// Stand-in for the device web view behind WebViewHandler: the page's messages (path + arguments) reach OnReceivedMessageCallBack.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewMessage
{
    public string path;
    public Dictionary<string, string> args = new Dictionary<string, string>();
}

public class WebViewHandler : MonoBehaviour
{
    public Action<WebViewMessage> OnReceivedMessageCallBack;

    public void Hide()
    {
    }
}
