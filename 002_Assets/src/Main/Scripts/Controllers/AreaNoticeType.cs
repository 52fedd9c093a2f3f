/*
 * Area notice kinds, numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum AreaNoticeType
    {
        Sword,
        Exclamation,
        Running,
        Axe
    }
}
