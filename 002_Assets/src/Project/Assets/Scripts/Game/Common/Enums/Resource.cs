namespace Game
{
    //服务器资源类型编号
    public enum Resource
    {
        Plaque = 1,
        Hungry,
        Lottery,
        Gold,
        GlodMan,
        BloodDiamond,
        Detonator,
        HeroFragment,
        Soul1,
        Soul2,
        Soul3,
        Soul4,
        TianTiCoin,
        FamilyCoin
    }
}
