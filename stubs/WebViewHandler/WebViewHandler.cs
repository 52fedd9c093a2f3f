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

    // A message of the page, as the device's web view hands it over: "path?key=value&key=value" (the game's "gameover?seconds=12.5").
    public void ReceiveMessage(string text)
    {
        var parts = text.Split(new[] { '?' }, 2);
        var message = new WebViewMessage { path = parts[0] };
        if (parts.Length > 1)
        {
            foreach (var pair in parts[1].Split('&'))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                message.args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
            }
        }
        if (OnReceivedMessageCallBack != null) OnReceivedMessageCallBack(message);
    }
}
