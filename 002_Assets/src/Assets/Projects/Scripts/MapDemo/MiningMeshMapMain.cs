/*
 * Moves a camera over a scene from touch input. Drags shift a target position each frame, quick
 * swipes throw it further, and long presses go to the scene controller. Gesture handlers and the
 * public move methods only write idealPos. Update clamps that target to the move area, adds the
 * zoom offset along forward, and eases the transform toward it with Lerp at moveSpeed.
 * OnFingerDown has to run before OnSwipe, because it stamps the time a swipe is measured against
 * and resets moveSpeed. While Game.MiningModel.MeshSceneCtrl is null, drags, finger downs and all
 * movement are ignored.
 */
using UnityEngine;
using System;

public class MiningMeshMapMain : MonoBehaviour {

	public enum ZoomMethod {
		Position,
		FOV
	}
	
    public delegate void PanEventHandler( TBPan source , Vector3 move);
	
	public  event PanEventHandler OnPan;

    Transform cachedTransform;
    public float sensitivity = 1;
    public BoxCollider moveArea;
    public float smoothSpeed = 1;
    public float swipeSpeed = 1;
    /// <summary>
    /// Target position the camera eases toward. Gestures and the move methods write it, and Update
    /// reads it every frame.
    /// </summary>
    private Vector3 idealPos;
    private DragGesture dragGesture;
    private SwipeGesture swipeGesture;

    public ZoomMethod zoomMethod = ZoomMethod.FOV;
    public float minZoomAmount = 0f;
    public float zoomSpeed = 5;
    public float maxZoomAmount = 50;


    private float defaultFov;
    private float defaultOrthoSize;
    private Vector3 defaultPos = Vector3.zero;
    /// <summary>
    /// Offset along the camera's forward axis that Update adds to idealPos. It starts at 0, so by
    /// default the target is idealPos itself.
    /// </summary>
    private float idealZoomAmount;
    private float zoomAmount;

    public float SmoothSpeed = 1;
    /// <summary>
    /// Lerp rate in Update. It is smoothSpeed normally and swipeSpeed while a swipe glide is
    /// running.
    /// </summary>
    private float moveSpeed = 1;

    /// <summary>
    /// Fixed time of the last finger down, or -1 once a swipe has used it up.
    /// </summary>
    private float swipeDate = -1;

    bool swiping;

	public Vector3 DefaultPos
	{
		get{ return defaultPos; }
		set{defaultPos = value;}
	}

	public float DefaultFov
	{
		get{ return defaultFov; }
		set{defaultFov = value;}
	}

	public float DefaultOrthoSize
	{
		get{ return defaultOrthoSize; }
		set{defaultOrthoSize = value;}
	}

	/// <summary>
	/// The setter clamps into [minZoomAmount, maxZoomAmount]. For example, 80 with the default max
	/// of 50 is stored as 50, and -5 with min 0 is stored as 0.
	/// </summary>
	public float IdealZoomAmount
	{
		get{ return idealZoomAmount; }
		set{idealZoomAmount=value;
			idealZoomAmount = Mathf.Clamp( idealZoomAmount , minZoomAmount , maxZoomAmount );}
	}
	
	float CameraFov
	{
		get{ return camera.fieldOfView; } 
		set{ camera.fieldOfView = value; }
	}

    /// <summary>
    /// Records the current position, field of view and orthographic size of the Camera on this
    /// object.
    /// </summary>
    public void SetDefaults()
    {
        DefaultPos = transform.position;
        DefaultFov = CameraFov;
        DefaultOrthoSize = camera.orthographicSize;
    }

    void Awake()
    {

        cachedTransform = transform;

        // Glides start at the normal smoothing rate until a swipe switches it.
        moveSpeed = smoothSpeed;
        swipeDate = -1;
        swiping = false;
        
    }

    // Use this for initialization
    void Start()
    {
        
        // Seeds the target from the current position, so the first Update keeps the camera in
        // place instead of pulling it toward the zero vector.
        idealPos = cachedTransform.position;
        SetDefaults();

    }

    private void OnDrag ( DragGesture gesture)
    {
        if (Game.MiningModel.MeshSceneCtrl == null || UICamera.isOverUI)
        {
            return;
        }

        
        // The gesture is kept while it is in progress, so Update can read its DeltaMove each
        // frame. Ended clears it, which stops drag panning.
        dragGesture = gesture.State == GestureRecognitionState.Ended ? null : gesture;

    }

    private void OnFingerDown(FingerEvent e)
    {
        if (Game.MiningModel.MeshSceneCtrl == null || UICamera.isOverUI)
        {
            return;
        }

        // A new touch cancels any glide in progress by snapping the target to the current
        // position.
        StopMove();
        swipeDate = Time.fixedTime;
        // Resets the rate, so a fast swipe glide does not carry over into the next drag.
        moveSpeed = smoothSpeed;
    }

    private void OnSwipe(SwipeGesture  gesture)
    {
        if (UICamera.isOverUI)
            return;


        // Time since the finger went down. For example, down at fixedTime 10.0 and swipe at 10.2
        // gives 0.2, which is below 0.3, so the swipe moves the camera.
        float hSwipeTime = Time.fixedTime - swipeDate;
        if (hSwipeTime < 0.3f)
        {
            GameObject go = gesture.StartSelection;



            // A swipe moves four times as far as a drag of the same distance. A Move of (10, 0)
            // with sensitivity 1 shifts the target 40 units along -right.
            Vector2 v2 = sensitivity * gesture.Move * 4;
            Vector3 v3 = v2.x * cachedTransform.right + v2.y * cachedTransform.up;
            // The throw is measured from where the camera is now, not from the old target.
            idealPos = cachedTransform.position;
            idealPos -= v3;
            moveSpeed = swipeSpeed;

            // Marks the press as used. A second swipe before the next finger down sees fixedTime +
            // 1, which is at least 1, and is ignored.
            swipeDate = -1;
            swiping = true;

        }


    }

    private void OnLongPress(LongPressGesture gesture)
    {
        // Long presses are forwarded even over UI, and only while a scene controller exists.
        if (Game.MiningModel.MeshSceneCtrl != null)
        {
            Game.MiningModel.MeshSceneCtrl.LongPress( gesture.Position );
            Game.MiningModel.LongPressed = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Game.MiningModel.MeshSceneCtrl == null)
        {
            return;
        }

        if (dragGesture != null)
        {
            if (dragGesture.DeltaMove.SqrMagnitude() > 0)
            {
                Vector2 v2 = sensitivity * dragGesture.DeltaMove;
                Vector3 v3 = v2.x * cachedTransform.right + v2.y * cachedTransform.up;
                // Subtracting moves the camera opposite to the finger, so the scene appears to
                // follow the drag.
                idealPos -= v3;

            }


        }

        // Clamping every frame keeps drags, swipes and FlyTo targets inside the move area.
        idealPos = ConstrainToMoveArea(idealPos);

        Vector3 v2_0 = idealPos + IdealZoomAmount * cachedTransform.forward;

        // The step is a fraction of the remaining distance. With deltaTime 0.02 and moveSpeed 1,
        // the camera covers 2% of the gap per frame. A product of 1 or more snaps it, and a
        // smoothSpeed of 0 or less always snaps.
        if (smoothSpeed > 0)
            cachedTransform.position = Vector3.Lerp(cachedTransform.position, v2_0, Time.deltaTime * moveSpeed);
        else
            cachedTransform.position = v2_0;


        // The controller's Action runs once per frame, after the camera has been placed.
        Game.MiningModel.MeshSceneCtrl.Action();
    }

    /// <summary>
    /// Projects p onto the plane through the camera position perpendicular to its forward axis, by
    /// zeroing the local z coordinate.
    /// </summary>
    public Vector3 ConstrainToPanningPlane (Vector3 p)
    {
        Vector3 v3 = cachedTransform.InverseTransformPoint(p);
        v3.z = 0;
        return cachedTransform.TransformPoint(v3);
    }

    public void TeleportTo (Vector3 worldPos)
    {
        // Moves the camera and its target together, so no glide follows.
        cachedTransform.position = idealPos = ConstrainToPanningPlane(worldPos);

    }

    /// <summary>
    /// Focuses the Camera on a position.
    /// </summary>
    public void Focus(Vector3 position)
    {
        // Unlike TeleportTo, the position is not projected onto the panning plane. Update's
        // move-area clamp still applies on the next frame.
        idealPos = position;
        cachedTransform.position = idealPos;
    }

    public void FlyTo(Vector3 worldPos)
    {
        // Changes only the target, so Update glides there at the current moveSpeed.
        idealPos = ConstrainToPanningPlane(worldPos);
    }

    public Vector3 ConstrainToMoveArea (Vector3 p)
    {
        // Clamps each axis to the collider's world bounds. With x bounds of -10 to 10, a p.x of 15
        // becomes 10. Without a collider, p is returned unchanged.
        if (moveArea)
        {
            Vector3 posMin = moveArea.bounds.min;
            Vector3 posMax = moveArea.bounds.max;
            p.x = Mathf.Clamp(p.x, posMin.x , posMax.x);
            p.y = Mathf.Clamp(p.y, posMin.y, posMax.y);
            p.z = Mathf.Clamp(p.z, posMin.z, posMax.z);

        }	
        return p;
    }

    public void StopMove()
    {
        dragGesture = null;
        // Setting the target to the current position ends any glide.
        idealPos = cachedTransform.position;
    }
    
}
