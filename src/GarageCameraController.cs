/*
 * Orbits this camera around a target transform in a garage scene. LateUpdate turns one-finger
 * drags into yaw and pitch velocity and two-finger pinches into a zoom distance, then places the
 * camera that far behind its rotation from the target. Mode changes go through setCameraType,
 * which zeroes the velocity and starts a half-second coroutine that lerps rotation, distance and
 * target offset toward fixed poses. The garage, picker and tire coroutines clear canMove while
 * running, which blocks input, and set it again when they finish. GarageController events,
 * subscribed in OnEnable and removed in OnDisable, drive mode switches and per-model zoom limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarageCameraController : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// x is yaw and y is pitch, in degrees per second, and both decay every frame; z is added to
    /// targetDistance once and reset to zero at the end of each LateUpdate.
    /// </summary>
    public Vector3 cursorVelocity;
    public Vector3 cursorSpeed;

    private Transform _transform;
    /// <summary>
    /// Local y the target moves to in the garage and car-change poses; carChanged swaps it per
    /// model.
    /// </summary>
    private float targetHeight = 0.4F;
    public float targetDistance;
    public float distance;
    public float zoomSpeed = 10.0f;
    public float minDistance;
    public float maxDistance;
    /// <summary>
    /// Finger separation in pixels from the previous frame; 0 means no pinch is in progress, so the
    /// first two-finger frame only records a baseline.
    /// </summary>
    public float _pinchDist;

    public Vector2 dampening;

    public bool canMove;

    public bool displayPlate;
    public bool displayTire;
    
    private CameraType cameraType;
    
    private static GarageCameraController _instance;

    public static GarageCameraController instance
    {
        get
        {
            // The scene search runs only while the cached reference is null.
            if (_instance == null)
            {
                _instance = (GarageCameraController)FindObjectOfType(typeof(GarageCameraController));
            }
            return _instance;
        }
    }

    private void bottomMenuExpanded(bool isExpanded)
    {
        if (isExpanded)
        {
            setCameraType(CameraType.PICKER);
        }
        else
        {
            setCameraType(CameraType.GARAGE);
        }
    }

    private IEnumerator cameraAnimationForCarChange()
    {
        Vector3 startPosition = target.localPosition;
        Vector3 endPosition = new Vector3(0, targetHeight, 0);
        float start = Time.time;
        // The lerp fraction runs from 0 toward 1 over 0.5 s, but the loop exits without a final
        // step, so the target ends close to endPosition rather than exactly on it.
        while (Time.time < start + 0.5F)
        {
            target.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - start) / 0.5F);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator cameraAnimationForGarage()
    {
        // Cached here as well in case this coroutine runs before Start.
        if (_transform == null)
        {
            _transform = transform;
        }
        canMove = false;
        float startDistance = distance;
        float endDistance = 5F;
        Quaternion targetRotation = Quaternion.Euler(new Vector3(12F, 220F, 0F));
        Quaternion startRotation = _transform.rotation;
        Vector3 startPosition = target.localPosition;
        Vector3 endPosition = new Vector3(0, targetHeight, 0);
        float start = Time.time;
        while (Time.time < start + 0.5F)
        {
            // cameraType still holds the previous mode until the loop ends, so coming from PICKER
            // or TIRE only the target height animates and rotation and distance stay put.
            if (cameraType == CameraType.GARAGE || cameraType == CameraType.PLATE)
            {
                targetDistance = endDistance;
                _transform.rotation = Quaternion.Lerp(startRotation, targetRotation, (Time.time - start) / 0.5F);
                distance = Mathf.Lerp(startDistance, endDistance, (Time.time - start) / 0.5F);
            }
            
            target.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - start)/ 0.5F);

            yield return new WaitForEndOfFrame();
        }
        cameraType = CameraType.GARAGE;
        canMove = true;
    }

    private IEnumerator cameraAnimationForPicker()
    {
        canMove = false;
        Vector3 startPosition = target.localPosition;
        Vector3 endPosition = new Vector3(0, 0.3F, 0);
        float start = Time.time;
        while (Time.time < start + 0.5F)
        {
            target.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - start) / 0.5F);
            yield return new WaitForEndOfFrame();
        }
        canMove = true;
        cameraType = CameraType.PICKER;
    }

    private IEnumerator cameraAnimationForPlayNow()
    {
        canMove = false;
        float startDistance = distance;
        // The chained assignment also sets targetDistance, so the zoom target matches the animated
        // distance.
        float endDistance = targetDistance = 2.48F;
        Quaternion targetRotation = Quaternion.Euler(new Vector3(2.33F, 327F, 0F));
        Quaternion startRotation = _transform.rotation;
        Vector3 startPosition = target.localPosition;
        Vector3 endPosition = new Vector3(2.6F, 0.5F, 0.5F);
        float start = Time.time;
        while (Time.time < start + 0.5F)
        {
            _transform.rotation = Quaternion.Lerp(startRotation, targetRotation, (Time.time - start) / 0.5F);
            target.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - start) / 0.5F);
            distance = Mathf.Lerp(startDistance, endDistance, (Time.time - start) / 0.5F);

            yield return new WaitForEndOfFrame();
        }
        cameraType = CameraType.PLAYNOW;
    }

    private IEnumerator cameraAnimationForTire()
    {
        canMove = false;
        Quaternion targetRotation = Quaternion.Euler(new Vector3(3F, 180F, 0F));
        Quaternion startRotation = _transform.rotation;
        float start = Time.time;
        while (Time.time < start + 0.5F)
        {
            _transform.rotation = Quaternion.Lerp(startRotation, targetRotation, (Time.time - start) / 0.5F);
            yield return new WaitForEndOfFrame();
        }
        canMove = true;
        cameraType = CameraType.TIRE;
    }

    private void carChanged(string carModel)
    {
        // This model gets a farther zoom range (5 to 7.5) and a higher target than all others (3.6
        // to 6).
        if (carModel == "actros")
        {
            minDistance = 5;
            maxDistance = 7.5F;
            targetHeight = 1.4F;
        }
        else
        {
            minDistance = 3.6F;
            maxDistance = 6;
            targetHeight = 0.4F;
        }
        // Only garage mode re-centres the target; other modes keep their current pose.
        if (cameraType == CameraType.GARAGE)
        {
            StartCoroutine(cameraAnimationForCarChange());
        }
    }
    
    public static void displayFlag()
    {
        // Shows only the FLAG layer; hideFlag restores the Garage and Default layers.
        instance.camera.cullingMask = 1 << LayerMask.NameToLayer("FLAG");
    }
    public static void hideFlag()
    {
        instance.camera.cullingMask = 1 << LayerMask.NameToLayer("Garage") | 1 << LayerMask.NameToLayer("Default");
    }

    void LateUpdate()
    {
       if (canMove)
        {
            // While the scroller is dragged, touches are ignored but existing velocity is still
            // applied below.
            if (!GarageController.isScrollerDragging)
            {
                if (Input.touchCount == 1)
                {
                    cursorVelocity.x += Input.GetTouch(0).deltaPosition.x * cursorSpeed.x * 0.2F;
                    // The y delta is subtracted, so dragging upward reduces pitch; e.g. a 10 px
                    // move with cursorSpeed.y 5 changes velocity by 10.
                    cursorVelocity.y -= Input.GetTouch(0).deltaPosition.y * cursorSpeed.y * 0.2F;
                }
                if (Input.touchCount == 2)
                {
                    if (_pinchDist == 0)
                    {
                        _pinchDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    }
                    else
                    {
                        // Fingers moving apart reduce the distance: baseline 200, now 250, gives
                        // (200 − 250) × 0.01 × cursorSpeed.z = −0.5 × cursorSpeed.z.
                        targetDistance += (_pinchDist - Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position)) * 0.01F * cursorSpeed.z;
                        _pinchDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    }
                    if (targetDistance < minDistance)
                    {
                        targetDistance = minDistance;
                    }
                    else if (targetDistance > maxDistance)
                    {
                        targetDistance = maxDistance;
                    }
                }
                else
                {
                    // Cleared so the next pinch starts from a fresh baseline instead of jumping.
                    _pinchDist = 0;
                }
            }

            _transform.Rotate(new Vector3(0, cursorVelocity.x * Time.deltaTime, 0), Space.World);
            // Pitch applies only if the resulting euler x stays strictly between 0 and 60; since
            // eulerAngles.x wraps to about 359 when tilted upward, the camera cannot look up past
            // level.
            if (_transform.eulerAngles.x + cursorVelocity.y * Time.deltaTime < 60 && _transform.eulerAngles.x + cursorVelocity.y * Time.deltaTime > 0)
            {
                _transform.Rotate(new Vector3(cursorVelocity.y * Time.deltaTime, 0, 0), Space.Self);
            }
            targetDistance = Mathf.Clamp(targetDistance + cursorVelocity.z, minDistance, maxDistance);
            // Exponential smoothing: each frame closes a fraction deltaTime × zoomSpeed of the gap
            // to targetDistance.
            distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * zoomSpeed);
        }

        // Damping runs even when canMove is false, so leftover spin decays during animations.
        cursorVelocity.x = Mathf.Lerp(cursorVelocity.x, 0.0F, Time.deltaTime * dampening.x);
        cursorVelocity.y = Mathf.Lerp(cursorVelocity.y, 0.0F, Time.deltaTime * dampening.y);

        // With d = |forward · right| in [0, 1], offset = 0.5 × (1 − cos(πd)), which is 0 when
        // facing along z and 1 when facing along x; for example, d = 0.5 gives 0.5, so a side view
        // pulls back up to one extra unit.
        float offset = -.5f * (Mathf.Cos(Mathf.PI * Mathf.Abs(Vector3.Dot(camera.transform.forward, Vector3.right))) - 1f);
        // Places the camera on its own back axis at distance plus offset from the target, so
        // rotation alone sets the orbit angle.
        _transform.position = (_transform.rotation * new Vector3(0f, 0f, -distance - offset)) + target.position;
        cursorVelocity.z = 0F;
    }

    void OnDisable()
    {
        GarageController.bottomMenuExpanded -= bottomMenuExpanded;
        GarageController.carChanged -= carChanged;
    }

    void OnEnable()
    {
        GarageController.bottomMenuExpanded += bottomMenuExpanded;
        GarageController.carChanged += carChanged;
    }
    
    public void setCameraType(CameraType newType)
    {
        // Zeroing velocity stops residual spin from fighting the animation. Modes without a case,
        // such as PLATE, start nothing.
        cursorVelocity = Vector3.zero;
        switch (newType)
        {
            case CameraType.PLAYNOW:
                StartCoroutine(cameraAnimationForPlayNow());
                break;
            case CameraType.GARAGE:
                StartCoroutine(cameraAnimationForGarage());
                break;
            case CameraType.TIRE:
                StartCoroutine(cameraAnimationForTire());
                break;
            case CameraType.PICKER:
                StartCoroutine(cameraAnimationForPicker());
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        _transform = transform;
        FingerGesturesHelper.Instance = null;
    }
}
