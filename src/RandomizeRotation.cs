/*
 * On wake, adds a random whole-degree turn of 0 to 359 around each axis whose flag is set.
 */
using UnityEngine;

public class RandomizeRotation : MonoBehaviour {
	public bool randomX;
	public bool randomY;
	public bool randomZ;
	void Awake () {
		Vector3 newRota = Vector3.zero;
		if (randomX) {
			newRota.x = Random.Range(0, 360);
		}
		if (randomY) {
			newRota.y = Random.Range(0, 360);
		}		
		if (randomZ) {
			newRota.z = Random.Range(0, 360);
		}
		transform.Rotate(newRota);
	}
}
