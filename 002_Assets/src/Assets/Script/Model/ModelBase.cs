/*
 * Base of the view models. Holds a shared static role sex, which defaults to "male".
 */
namespace Game
{
    public class ModelBase
    {
        public static string ChooseRoleSex = "male";
    }
}
