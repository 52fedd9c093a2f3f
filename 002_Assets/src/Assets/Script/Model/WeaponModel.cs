/*
 * A static flag that starts false and is shared by every WeaponModel user.
 */
namespace Game
{
    class WeaponModel : ModelBase
    {
        public static bool LackResource = false;
    }
}
