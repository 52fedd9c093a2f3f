/*
 * Values run 0 to 9 in declaration order, starting at Detail.
 */
namespace Game
{
    //打开英雄详情等窗口的来源
    public enum WindowType
    {
        Detail,
        Temple,
        TeamEdit,
        TeamEditList,
        SignIn,
        FriendMemberDetail,
        Recruit,
        TuJian,
        WeaponUpgrade,
        ExpImpoter
    }
}
