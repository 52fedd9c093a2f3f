/*
 * Pans the camera over the mining scene from touch gestures. Drags and swipes only move idealPos.
 * Each frame Update clamps idealPos to moveArea's bounds, adds IdealZoomAmount along the forward
 * axis, eases the transform toward the result at moveSpeed and then calls MeshSceneCtrl.Action. A
 * finger down stops motion and opens a 0.3 second window in which a swipe throws the target
 * further at swipeSpeed. A release that ends no swipe or long press and moved less than 12 is
 * passed on as a world click.
 */
using DG.Tweening;
using Game;
using UnityEngine;

public class MiningMeshMain : MonoBehaviour {

    // 缓存组件
    private Transform cachedTransform;
    // 拖动区域
    public BoxCollider moveArea;
    // 理想 目标位置
    Vector3 idealPos;
    // 拖动手势
    DragGesture dragGesture;
    // 滑动手势
    SwipeGesture swipeGesture;

    public enum ZoomMethod { Position, FOV }
    public ZoomMethod zoomMethod;

    public float sensitivity = 1;
    public float smoothSpeed = 1;
    public float swipeSpeed = 1;
    /// <summary>
    /// Lerp rate used by Update; finger down sets it to smoothSpeed and an accepted swipe sets it
    /// to swipeSpeed.
    /// </summary>
    float moveSpeed = 1;
    public float zoomSpeed = 5;
    public float maxZoomAmount = 50;
    public float minZoomAmount = 0;
    Vector3 defaultPos = Vector3.zero;
    public float SmoothSpeed = 1;
    public Vector3 DefaultPos
    {
        get { return defaultPos; }
        set { defaultPos = value; }
    }
    float defaultFov;
    public float DefaultFov
    {
        get { return defaultFov; }
        set { defaultFov = value; }
    }
    float defaultOrthoSize;
    public float DefaultOrthoSize
    {
        get { return defaultOrthoSize; }
        set { defaultOrthoSize = value; }
    }

    float idealZoomAmount = 0;
    float zoomAmount = 0;
    public float IdealZoomAmount
    {
        get { return idealZoomAmount; }
        // Clamped on set: with the defaults 0 and 50, assigning 70 stores 50.
        set { idealZoomAmount = Mathf.Clamp(value, minZoomAmount, maxZoomAmount); }
    }
    float CameraFov
    {
        get { return camera.fieldOfView; }
        set { camera.fieldOfView = value; }
    }

    public void SetDefaults()
    {
        DefaultPos = transform.position;
        DefaultFov = CameraFov;
        DefaultOrthoSize = camera.orthographicSize;
    }

    void Awake()
    {
		Global.It.WindowMgr.CloseAllWindowExcept("PlayerStateCtrl");

        // 缓存组件 提高性能
        cachedTransform = transform;

        moveSpeed = smoothSpeed;
        // -1 means no pending finger down: fixedTime minus -1 is at least 1, so OnSwipe rejects
        // any swipe before a finger down.
        swipeDate = -1f;
        swiping = false;
    }

    void Start()
    {
        idealPos = cachedTransform.position;
        SetDefaults();
        // 清零
        MiningModel.Inited = false;

        Messenger.Broadcast(NotifyTypes.OpenMiningWindow);
    }

    public delegate void PanEventHandler(TBPan source, Vector3 move);
    public event PanEventHandler OnPan;
    Vector3 swipeMove = Vector3.zero;
    bool swiping = false;
    private float swipeDate = -1;

    // 拖动手势
    void OnDrag(DragGesture gesture)
    {
        // Ignored without a scene controller, over UI, or before the guide finishes; Update
        // applies a kept gesture each frame until it ends.
        if (MiningModel.MeshSceneCtrl == null || UICamera.isOverUI||!GuideHandler.IsFinished())
        {
            return;
        }
        // 赋值 能在 Update中使用
        dragGesture = gesture.State == GestureRecognitionState.Ended ? null : gesture;
    }
    void OnFingerDown(FingerEvent e)
    {
        if (MiningModel.MeshSceneCtrl == null || UICamera.isOverUI)
        {
            return;
        }
        // Retargeting to the current position halts any glide, and the timestamp opens OnSwipe's
        // window.
        StopMove();
        swipeDate = Time.fixedTime;
        moveSpeed = smoothSpeed;
    }

    void OnFingerUp(FingerEvent e)
    {
        //长按不进入 查看细节
        if (MiningModel.LongPressed)
        {
            MiningModel.LongPressed = false;
            return;
        }

        if (MiningModel.MeshSceneCtrl == null || UICamera.isOverUI)
            return;
        if (swiping)
        {
            swiping = false;
            return;
        }
        // Only a near-stationary release counts as a click on the world at the screen position.
        if (e.Finger.DistanceFromStart < 12)
        {
            MiningModel.MeshSceneCtrl.WorldClick(e.Position);
        }

    }
    // 滑动 手势
    void OnSwipe(SwipeGesture gesture)
    {
        if (UICamera.isOverUI||!GuideHandler.IsFinished())
            return;
        // Example: finger down at 5.0 and swipe at 5.2 gives 0.2, accepted; a swipe at 5.4 is
        // rejected.
        if (Time.fixedTime - swipeDate < 0.3f)
        {
            GameObject selected = gesture.StartSelection;
            Vector2 fingerMove = sensitivity * gesture.Move * 4f;
            // The scaled finger motion is mapped onto the camera's right and up axes and
            // subtracted, so with sensitivity 1 a swipe of (10,0) moves the target 40 units toward
            // -right.
            Vector3 worldMove = fingerMove.x * cachedTransform.right + fingerMove.y * cachedTransform.up;
            idealPos = cachedTransform.position;
            idealPos -= worldMove;
            moveSpeed = swipeSpeed;
            // Clearing swipeDate allows one swipe per finger down; swiping makes the next release
            // skip the click.
            swipeDate = -1;
            swiping = true;
        }
    }



    void Update()
    {
        if (MiningModel.MeshSceneCtrl == null)
        {
            return;
        }
        // 拖动
        if (dragGesture != null)
        {
            if (dragGesture.DeltaMove.SqrMagnitude() > 0)
            {
                Vector2 fingerMove = sensitivity * dragGesture.DeltaMove;
                Vector3 worldMove = fingerMove.x * cachedTransform.right + fingerMove.y * cachedTransform.up;
                idealPos -= worldMove;

            }
        }
        // Only idealPos is clamped; the zoom offset added next can carry the position outside
        // moveArea.
        idealPos = ConstrainToMoveArea(idealPos);

        Vector3 idealPanPosition = idealPos + IdealZoomAmount * cachedTransform.forward;
        // Each frame covers deltaTime × moveSpeed of the remaining distance, e.g. 0.02 × 1 = 2%;
        // with smoothSpeed 0 the camera jumps.
        if (smoothSpeed > 0)
        {
            cachedTransform.position = Vector3.Lerp(cachedTransform.position, idealPanPosition, Time.deltaTime * moveSpeed);
        }
        else
        {
            cachedTransform.position = idealPanPosition;
        }
        MiningModel.MeshSceneCtrl.Action();
    }

  

    /// <summary>
    /// 限制在平移平面内
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public Vector3 ConstrainToPanningPlane(Vector3 p)
    {
        // Ensure that the panning plane is frontal to the camera at all times
        var planeSpacePosition = cachedTransform.InverseTransformPoint(p);
        // Zeroing local z puts the point on the plane through the camera perpendicular to its
        // forward axis.
        planeSpacePosition.z = 0;
        return cachedTransform.TransformPoint(planeSpacePosition);
    }

    /// <summary>
    ///  瞬间转移
    /// </summary>
    /// <param name="worldPos"></param>
    public void TeleportTo(Vector3 worldPos)
    {
        // Teleport the pan position to the target position
        cachedTransform.position = idealPos = ConstrainToPanningPlane(worldPos);
    }
    public void Focus(Vector3 position)
    {
        // Unlike TeleportTo, the point is not projected onto the panning plane; Update still
        // clamps it to moveArea.
        idealPos = position;
        cachedTransform.position = idealPos;
    }
    /// <summary>
    ///  飞行到目标位置
    /// </summary>
    /// <param name="worldPos"></param>
    public void FlyTo(Vector3 worldPos)
    {
        // Fly the camera as close to the target position while keeping the camera planar with the  plane
        idealPos = ConstrainToPanningPlane(worldPos);
    }

    /// <summary>
    /// 限制移动范围
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public Vector3 ConstrainToMoveArea(Vector3 p)
    {
        if (moveArea)
        {
            // Ensure that the panning plane position is located within a manually provided "move area"
            Vector3 min = moveArea.bounds.min;
            Vector3 max = moveArea.bounds.max;
            p.x = Mathf.Clamp(p.x, min.x, max.x);
            p.y = Mathf.Clamp(p.y, min.y, max.y);
            p.z = Mathf.Clamp(p.z, min.z, max.z);
        }
        return p;
    }

    /// <summary>
    ///  停止滑动 
    /// </summary>
    public void StopMove()
    {
        dragGesture = null;
        idealPos = cachedTransform.position;
    }

    void OnDestroy()
    {
        Messenger.Broadcast(NotifyTypes.DestroyMiningSceneCtrl);
        CancelInvoke();
        AudioManager.StopSound("Mine", 0, string.Empty);
    }
}
