/*
 * Static holders for user code, starting hero id and nickname during role creation.
 */
namespace Game
{
public class CreateRole
{
    public static string Usercode;
    public static int InitHeroId;
    public static string NickName;
}
}
