/*
 * Camera follow that trails a target from a fixed offset behind it and to the right, easing toward
 * that spot each LateUpdate and always looking at the target. Until a target is set, it searches
 * for the object tagged Player. Update drives an optional shake by feeding small random offsets
 * into that position. Nothing moves until the map reports that it has finished loading.
 */
using UnityEngine;

public class SmoothFollowNonRotation : MonoBehaviour {

    public Transform target;

    public float distance = 10.0f;
    public float xDistance = 2.0f;

    public float heightDamping = 5.0f;
    public float positionDamping = 5.0f;

    public float _height;
    public float Height {
        get {
            return _height;
        }
        set {
            _height = value;
        }
    }

    private float timeUntilStopShaking = 0;
    private float timeSinceLastChangeDirection = 0;

    private float changeDirectionInterval = 0.1f;
    private float currentXDirection = 0;
    private float currentZDirection = 0;
    private float currentYDirection = 0;

	private void Update()
	{
		if(timeUntilStopShaking > 0)
		{
			Shaking(Time.deltaTime);

			timeUntilStopShaking-= Time.deltaTime;
			if (timeUntilStopShaking <= 0) {
				currentXDirection = currentYDirection = currentZDirection = 0;
			}
		}
			

	}

	public void LateUpdate()
	{
        if(!Map.staticScript.finishedLoading) {
            return;
        }
		if(target)
        {
			float wantedHeight = target.position.y + Height + currentYDirection;  // the position of the camera (slightly above player)
			float currentHeight = transform.position.y;

			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
   
			// With distance 10 and xDistance 2, a target at the origin gives a goal of (2, y,
			// -10); the height is applied separately.
			Vector3 destination = target.position - (distance + currentZDirection) * Vector3.forward + 
				(xDistance + currentXDirection) * Vector3.right; // Position of camera is further than the player

			// Lerping by damping times delta closes a fraction of the gap each frame; for example,
			// 5 × 0.02 = 10% at 50 fps.
			transform.position = Vector3.Lerp (transform.position, destination, positionDamping * Time.deltaTime);
			// Set the height of the camera
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
			
			transform.LookAt (target);
		}
		else {
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			if(go) {
				target = go.transform;
			}
			
		}
   
	}

    public void ResetValues()
    {
        heightDamping = 5f;
    }

    public void Shake()
    {
        // Keep shaking for 0.75s.
        timeUntilStopShaking = 0.75f;
    }

    private void Shaking(float deltaTime)
    {
        timeSinceLastChangeDirection += deltaTime;
        // Every 0.1 s, each shake offset is redrawn within ±0.1 units, and all three are zeroed
        // when the shake ends.
        if (timeSinceLastChangeDirection >= changeDirectionInterval)
        {
            timeSinceLastChangeDirection -= changeDirectionInterval;
            
            // Set new random direction
            currentXDirection = Random.Range(-1f, 1f) / 10.0f;
            currentYDirection = Random.Range(-1f, 1f) / 10.0f;
            currentZDirection = Random.Range(-1f, 1f) / 10.0f;
        }

    }
}
