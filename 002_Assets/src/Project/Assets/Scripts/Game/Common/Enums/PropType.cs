/*
 * Only All is named; any other category number casts to an unnamed value.
 */
namespace Game
{
    //背包分类，All(-1)为全部
    public enum PropType
    {
        All = -1
    }
}
