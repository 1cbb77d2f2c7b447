/*
 * Steers a homing effect toward target each frame. It turns by at most rotateSpeed degrees per
 * second, a rate that rises by 720 per second, and moves forward at a speed that grows with time
 * since it appeared. It deactivates itself once close to the target or when there is no target.
 * Init resets these values for reuse, and isHiatus freezes it.
 */
using UnityEngine;

public class LifeStealFx : MonoBehaviour {
	
	public Transform target;
	float timeSinceAppear = 0;
	
	public bool isHiatus = false;
	
	float acceleration = 0.2f;
	float startVelocity = 0.1f;
	float rotateSpeed = 90;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init()
	{
		timeSinceAppear = 0;
		rotateSpeed = 90;
		startVelocity = 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		if (isHiatus == false)
		{
			if (target != null)
			{
				// A squared distance of 0.2 is roughly 0.45 units.
				if ((transform.position - target.position).sqrMagnitude > 0.2f)
				{
					float angleToRotate = Vector3.Angle(transform.forward, (target.position - transform.position));
					
					angleToRotate = Mathf.Min(rotateSpeed*Time.deltaTime, angleToRotate);
					
					Vector3 rotateAxis = Vector3.Cross( transform.forward, target.position - transform.position );
				
					transform.rotation = Quaternion.AngleAxis(angleToRotate, rotateAxis) * transform.rotation;
					
					transform.position += transform.forward * (startVelocity + acceleration*timeSinceAppear);
					
					if (transform.position.y < 0.1f)
					{
						transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
					}
					
					timeSinceAppear += Time.deltaTime;
					rotateSpeed += 720*Time.deltaTime;
					
					return;
				}
			}
			
			this.gameObject.SetActive( false );
		}
	}
}
