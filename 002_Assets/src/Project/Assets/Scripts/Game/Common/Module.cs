/*
 * postTime stays null until something sets it; list holds the sub-modules of a combined module.
 */
namespace Game
{
    /// <summary>
    /// 服务器模块：模块号、回包通知名、组合模块的子模块、上次请求时间
    /// </summary>
    public class Module
    {
        public int module;
        public string notify;
        public Module[] list;
        public float? postTime;
    }
}
