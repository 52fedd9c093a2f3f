/*
 * Pairs an order id with its receipt string.
 */
namespace Game
{
    public class IOSRechargeUnlockProductData
    {
        public string OrderId;
        public string Receipt;
        public IOSRechargeUnlockProductData(string orderId , string receipt)
        {

            OrderId = orderId;
            Receipt = receipt;
        }
    }
}
