// Stand-in for the payment SDK's bridge (RechargeHandler): no store here, so every purchase answers unpaid through onResult; only Answer(true) from a test pays.
using System;

public static class RechargeHandler
{
    public static Action<bool> onResult;
    public static string[] lastOrder;

    public static void BuyItem(string orderId, string price, string type)
    {
        lastOrder = new[] { orderId, price, type };
        Answer(false);
    }

    public static void Answer(bool paid)
    {
        if (onResult != null)
        {
            onResult(paid);
        }
    }
}
