/*
 * Numbered from 1: ChuZhan is 1, ZengYi 2 and ChuZhangZengYi 3.
 */
namespace Game
{
    //武将作战类型，与服务器iFightingType一致
    public enum FightRole
    {
        ChuZhan = 1,
        ZengYi,
        ChuZhangZengYi
    }
}
