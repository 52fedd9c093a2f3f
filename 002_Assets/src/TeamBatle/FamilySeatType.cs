/*
 * Declaration order gives Member the value 0 and ViceLeader 1.
 */
namespace Game
{
    //家族职位：成员、副族长
    public enum FamilySeatType
    {
        Member,
        ViceLeader
    }
}
