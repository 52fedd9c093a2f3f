/*
 * Empty enum; Activity has no named values, only its default 0.
 */
namespace Game
{
    public enum Activity
    {
    }
}
