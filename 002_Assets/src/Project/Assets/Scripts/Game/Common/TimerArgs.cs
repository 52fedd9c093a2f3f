/*
 * Timer callback signature and its argument: whole seconds left, 0 at the end.
 */
namespace Game
{
    public delegate void TimerCallBack(TimerArgs args);

    /// <summary>
    /// 计时器回调参数：剩余秒数
    /// </summary>
    public class TimerArgs
    {
        public int Second;
    }
}
