/*
 * Keeps the object gently wobbling: at start and then every two seconds it picks a new random tilt
 * and has iTween rotate toward it linearly.
 */
using UnityEngine;
using System.Collections;

public class Floating : MonoBehaviour {
	
	private float timeSinceLastFloatingPhase;
	private float changePhaseInterval = 2;
	
	// Use this for initialization
	void Start () {
		ChangeRotation();
	}
	
	// Update is called once per frame
	void Update () {
		timeSinceLastFloatingPhase += Time.deltaTime;
		if (timeSinceLastFloatingPhase > changePhaseInterval) {
			timeSinceLastFloatingPhase -= changePhaseInterval;
			ChangeRotation();
		}
	}
	
	void ChangeRotation() {
		// X and Y each get a random angle from -10 to 10 degrees, and Z stays 0.
		Vector3 destRot = new Vector3(20 * (Random.value - 0.5f), 20 * (Random.value - 0.5f), 0);
		Hashtable hs = new Hashtable();
		hs.Add("rotation", destRot);
		hs.Add("time", changePhaseInterval - Time.deltaTime);
		hs.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(gameObject, hs);
	}
}
