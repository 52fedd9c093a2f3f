/*
 * Plaque is 1 and the next four count up to 5. The number 9 has no name, so it casts to an unnamed
 * value.
 */
namespace Game
{
    //服务器资源类型编号
    public enum Resource
    {
        Plaque = 1,
        Hungry,
        Lottery,
        Gold,
        BloodDiamond,
        //资源面板(ResourceInfoCtrl)按编号列出：6雷管 7金人 8英雄碎片 10-13灵魂 14家族币 15天梯币
        Detonator = 6,
        GlodMan = 7,
        HeroFragment = 8,
        Soul1 = 10,
        Soul2,
        Soul3,
        Soul4,
        FamilyCoin = 14,
        TianTiCoin = 15
    }
}
