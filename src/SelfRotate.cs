using UnityEngine;

public class SelfRotate : MonoBehaviour {

	public Vector3 axis;
	public float speed;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scaling by frame time makes speed a per-second rate around axis.
		transform.RotateAround(axis, Time.deltaTime * speed);
	}
}
