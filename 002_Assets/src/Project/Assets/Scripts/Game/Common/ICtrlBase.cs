/*
 * Windows are identified by Id and are hidden, shown or destroyed through these members.
 */
namespace Game
{
    /// <summary>
    /// 窗口控制器接口，WindowManager通过它管理所有已打开的窗口
    /// </summary>
    public interface ICtrlBase
    {
        string Id { get; }
        void DestoryWindow();
        void HideWindow();
        void ShowWindow();
    }
}
