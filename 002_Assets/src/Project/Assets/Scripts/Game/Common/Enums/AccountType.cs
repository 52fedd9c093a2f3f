/*
 * Values run 0 to 7 in declaration order, so reordering changes saved accounts.
 */
namespace Game
{
    //登录帐号类型，以int存于PlayerPrefs("accountType")
    public enum AccountType
    {
        Self,
        QQ,
        WeiXin,
        I4,
        UC,
        Vivo,
        HuaWei,
        GooglePlay
    }
}
