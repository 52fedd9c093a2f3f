/*
 * Ranks rise from Bronze at 1 to Master at 5.
 */
namespace Game
{
    //竞技场段位，None(0)为未参加
    public enum LeagueType
    {
        None = 0,
        Bronze,
        Silver,
        Gold,
        Diamond,
        Master
    }
}
