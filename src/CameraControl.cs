/*
 * Drives a follow camera by steering a SmoothFollowNonRotation component. A deployment event from
 * GameModel makes it follow the deployed unit after a short delay, and the stop methods turn the
 * follower off again. RotateCamera steps through four preset offset pairs, and Update eases the
 * follower's distance and xDistance toward the chosen pair. Shake stores the shake settings and
 * passes the call on to the follower's own Shake.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour
{
    private float goalDistance = 4;
    private float goalDistanceX = 2;
    /// <summary>
    /// Set in Awake, so with several instances it refers to the last one awakened.
    /// </summary>
    public static CameraControl currentCamera;
    public SmoothFollowNonRotation sfnr;
    bool isFollowingUnit;

    //Th?i gian b?t ??u xoay camera
    float timeSinceStartRotatingCamera;

    /// <summary>
    /// Camera offsets as (distance, xDistance). Each pair is the previous one turned a quarter
    /// turn, for example (4, 2) becomes (2, -4).
    /// </summary>
    Vector2[] distancPairs = {
new Vector2(4, 2),
new Vector2(2, -4),
new Vector2(-4, -2),
new Vector2(-2, 4)
};
    int currentCameraAngle;
    private Transform myTransform;
    //Rung lac camera
    float timeUntilStopShaking;
    //V? trí c?a camera tr??c khi rung lac
    Vector3 beforeShakePosition;
    float changeDirectionInterval = 0.075f;
    float timeSinceLastChangeDirection;
    float currentXDirection, currentZDirection, currentYDirection, totalXDerailed, totalZDerailed;
    float shakePower = 0.1f;

    void Awake()
    {
        currentCamera = this;
    }
    void OnEnable()
    {
        GameModel.OnDeploy += OnUnitDeploy;
    }
    void OnDisable()
    {
        // Unsubscribing here pairs with OnEnable, so a disabled camera ignores deployments.
        GameModel.OnDeploy -= OnUnitDeploy;
    }
    void Start()
    {
    }
    void Update()
    {
        if (sfnr.distance != goalDistance)
        {
            // Lerp factor grows by 2 per second from the zero set in RotateCamera. It reaches 1
            // after 0.5 s, which lands exactly on the goal and ends the easing.
            timeSinceStartRotatingCamera += Time.deltaTime * 2;
            sfnr.distance = Mathf.Lerp(sfnr.distance, goalDistance, timeSinceStartRotatingCamera);
            sfnr.xDistance = Mathf.Lerp(sfnr.xDistance, goalDistanceX, timeSinceStartRotatingCamera);
        }
    }
    void OnUnitDeploy(CharacterObject unitObj)
    {
        FollowUnit(unitObj.transform, 0.1f);
    }
    public void FollowUnit(Transform unitTransform, float delay)
    {
        isFollowingUnit = true;
        StartCoroutine(IEFollowUnit(unitTransform, delay, false));
    }
    IEnumerator IEFollowUnit(Transform unitTransform, float delay, bool isHorizontal)
    {
        // Waits for the delay and then the end of a frame before retargeting the follower.
        yield return new WaitForSeconds(delay);
        yield return new WaitForEndOfFrame();
        sfnr.target = unitTransform;
        sfnr.enabled = true;
    }
    public void StopFollowingUnit()
    {
        isFollowingUnit = false;
        sfnr.enabled = false;
    }
    
    public void StopFollowingImmediately ()
    {
        isFollowingUnit = false;
        Debug.Log("Stop follow");
        sfnr.ResetValues();
        sfnr.enabled = false;
    }
    public void Shake(float shakeDuration, float _shakePower)
    {
        shakePower = _shakePower;
        timeUntilStopShaking = shakeDuration;
        beforeShakePosition = transform.position;
        // Starting at the interval makes the first Shaking step change direction at once.
        timeSinceLastChangeDirection = changeDirectionInterval;
        sfnr.Shake();
    }
    public void Shake(float shakeDuration)
    {
        Shake(shakeDuration, 0.1f);
    }
    public void Shake()
    {
        Shake(0.7f);
    }
    void Shaking(float deltaTime)
    {
        timeSinceLastChangeDirection += deltaTime;
        if (timeSinceLastChangeDirection >= changeDirectionInterval)
        {
            timeSinceLastChangeDirection -= changeDirectionInterval;
            // When every direction is zero, a random offset in ±shakePower is chosen; after that,
            // X and Z flip sign each interval, so the camera swings back and forth.
            if (currentXDirection == 0 && currentYDirection == 0 && currentZDirection == 0)
            {
                currentXDirection = Random.Range(-shakePower, shakePower);
                currentYDirection = Random.Range(-shakePower, shakePower);
                currentZDirection = Random.Range(-shakePower, shakePower);
            }
            else
            {
                currentXDirection = -currentXDirection;
                currentZDirection = -currentZDirection;
            }
            totalXDerailed += currentXDirection;
            totalZDerailed += currentZDirection;
        }
        transform.position += new Vector3(currentXDirection, 0, currentZDirection);
    }
    public void RotateCamera()
    {
        // Ignored while a previous rotation is still easing toward its goal.
        if (sfnr.distance == goalDistance)
        {
            currentCameraAngle++;
            // Wraps from 3 back to 0, cycling the four pairs in order.
            if (currentCameraAngle > 3)
            {
                currentCameraAngle = 0;
            }
            goalDistance = distancPairs[currentCameraAngle].x;
            goalDistanceX = distancPairs[currentCameraAngle].y;
            timeSinceStartRotatingCamera = 0;
        }
    }
}
