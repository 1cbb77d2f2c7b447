using UnityEngine;

public class KeepRotation : MonoBehaviour {

	private Quaternion firstRotation;
	
	private Transform myTransform;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		firstRotation = myTransform.rotation;
	}
	
	
	// Update is called once per frame
	void Update () {
		// This restores the world rotation captured in Start every frame, cancelling inherited
		// rotation.
		myTransform.rotation = firstRotation;
	}
}
