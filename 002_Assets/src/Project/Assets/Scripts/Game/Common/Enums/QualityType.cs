/*
 * Numbered 1 to 6, from White up to FlashGold.
 */
namespace Game
{
    //品质，与配表qualities/quality的id一致
    public enum QualityType
    {
        White = 1,
        Green,
        Blue,
        Purple,
        Gold,
        FlashGold
    }
}
