using UnityEngine;

//Used to show the player's name and level.

/*
 * attach to player prefab, control: the player's X-axis facing the player's ID and level will be using X-axis, to avoid the rotation of the player
 * influence the ID and level facing.
 */

public class LookAtCam : MonoBehaviour {

	//the camera that your player is facing
	private float cameraX;

	// Use this for initialization
	void Start () {
        // The camera pitch is read once, so later camera tilt is not followed.
        cameraX = CameraControl.currentCamera.gameObject.transform.rotation.eulerAngles.x;
	}
	
	/// <summary>
	/// Running after Update overrides any rotation inherited that frame, and yaw and roll stay
	/// zero.
	/// </summary>
	void LateUpdate () {
		//always shows the wanted UI
		transform.rotation = Quaternion.Euler(cameraX, 0, 0);
	}
}
