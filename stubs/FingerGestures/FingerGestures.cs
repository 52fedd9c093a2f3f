// Stand-in for the FingerGestures asset: the gesture and finger events its recognizers send as messages (OnDrag, OnSwipe, OnLongPress, OnFingerDown/Up).
using System.Linq;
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

    public const float LongPressDuration = 1f;

    // A finger resting at a screen point, as the detectors report it to the scene's scripts: OnFingerDown, OnFingerUp, OnLongPress.
    public static void Send(string message, Vector2 position)
    {
        object e = message == "OnLongPress" ? new LongPressGesture { Position = position, State = GestureRecognitionState.Ended }
            : (object)new FingerEvent { Position = position, Finger = new Finger { StartPosition = position, Position = position } };
        foreach (var go in Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray())
            if (go.activeInHierarchy) go.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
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
