/*
 * Starts at 1, so a zero from the data matches no named value.
 */
namespace Game
{
    //掉落类型，与服务器掉落数据第6位一致
    public enum DropType
    {
        Resource = 1,
        Prop = 2,
        Hero = 3
    }
}
