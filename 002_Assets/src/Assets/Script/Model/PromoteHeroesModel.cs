/*
 * An empty model type that inherits only ModelBase's shared static field.
 */
namespace Game
{
    class PromoteHeroesModel : ModelBase
    {
    }
}
