// Stand-in for the FingerGestures asset's swipe gesture (FingerGestures.SwipeDirection, SwipeGesture): the data an OnSwipe message carries.
public partial class FingerGestures
{
    public enum SwipeDirection
    {
        None = 0,
        Right = 1 << 0,
        Left = 1 << 1,
        Up = 1 << 2,
        Down = 1 << 3,
        UpperLeftDiagonal = 1 << 4,
        UpperRightDiagonal = 1 << 5,
        LowerRightDiagonal = 1 << 6,
        LowerLeftDiagonal = 1 << 7
    }
}

public partial class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction;
}
