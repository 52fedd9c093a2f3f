// Stand-in for the FingerGestures asset: the gesture and finger events its recognizers send as messages (OnDrag, OnSwipe, OnLongPress, OnFingerDown/Up).
using UnityEngine;

public enum GestureRecognitionState { Ready, Started, InProgress, Failed, Ended }

public partial class FingerGestures
{
    public class Finger
    {
        public Vector2 StartPosition;
        public Vector2 Position;
        public float DistanceFromStart { get { return Vector2.Distance(StartPosition, Position); } }
    }
}

public class FingerEvent
{
    public FingerGestures.Finger Finger = new FingerGestures.Finger();
    public Vector2 Position;
}

public class Gesture
{
    public GestureRecognitionState State;
    public Vector2 Position;
    public GameObject StartSelection;
}

public class DragGesture : Gesture { public Vector2 DeltaMove; }

public partial class SwipeGesture : Gesture { public Vector2 Move; }

public class LongPressGesture : Gesture { }

public class TBPan : MonoBehaviour { }
