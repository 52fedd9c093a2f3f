/*
 * Cast to int when assigned to a tweener's group; Slider is 1.
 */
namespace Game
{
    //UITweener.tweenGroup分组，0为NGUI默认组
    public enum TweenGroupTypes
    {
        Slider = 1
    }
}
