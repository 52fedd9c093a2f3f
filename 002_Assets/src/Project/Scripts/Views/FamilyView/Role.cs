/*
 * Nested enum RoleAni has one member, sleep, with value zero.
 */
namespace Game
{
    //角色图的动作
    public class Role
    {
        public enum RoleAni
        {
            sleep
        }
    }
}
