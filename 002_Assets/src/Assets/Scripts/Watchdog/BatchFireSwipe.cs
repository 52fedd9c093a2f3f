/// <summary>
/// Routes swipe gestures to the open BatchFireCtrl. A left swipe or either left diagonal calls
/// OnSwipeLeft (next page), and a right swipe or either right diagonal calls OnSwipeRight (previous
/// page). Other directions are ignored. BatchFireCtrl.ctrl must be set.
/// </summary>
public class BatchFireSwipe : UnityEngine.MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnSwipe(SwipeGesture gesture)
    {
        if (gesture.Direction == FingerGestures.SwipeDirection.Left
            || gesture.Direction == FingerGestures.SwipeDirection.UpperLeftDiagonal
            || gesture.Direction == FingerGestures.SwipeDirection.LowerLeftDiagonal)
        {
            Game.BatchFireCtrl.ctrl.OnSwipeLeft();
        }
        else if (gesture.Direction == FingerGestures.SwipeDirection.Right
                 || gesture.Direction == FingerGestures.SwipeDirection.UpperRightDiagonal
                 || gesture.Direction == FingerGestures.SwipeDirection.LowerRightDiagonal)
        {
            Game.BatchFireCtrl.ctrl.OnSwipeRight();
        }
    }
}
