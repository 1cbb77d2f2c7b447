/*
 * Once the map has loaded, turns on one of three obstacle variants depending on whether the rooms
 * on its left and right exist. It then marks the grid position of each box collider in that
 * variant as unwalkable on the map. It listens for Map's load event only while enabled.
 */
using UnityEngine;
using System.Collections;

public class IntersectorPoint : MonoBehaviour {

	public int leftRoomIndex;
	public int rightRoomIndex = 1;
	
	[HideInInspector]
	public Transform leftOnlyIntersectorTransform;
	[HideInInspector]	
	public Transform rightOnlyIntersectorTransform;
	[HideInInspector]	
	public Transform bothIntersectorTransform;
	
	// Use this for initialization
	void Awake () {
	}
	
	void OnEnable() {
		Map.OnMapFinishedLoading += OnMapFinishedLoading;
	}
	
	void OnDisable() {
		Map.OnMapFinishedLoading -= OnMapFinishedLoading;
	}
	
	void Start () {
	}
	
	void Update () {
		
	}
	
	void OnMapFinishedLoading() {
		Transform turnedOnObj = null;
		// If neither room exists, no variant is turned on and nothing is marked.
		if (Map.shouldRoomExist[leftRoomIndex] && Map.shouldRoomExist[rightRoomIndex]) {
			turnedOnObj = bothIntersectorTransform;
		} else if (Map.shouldRoomExist[leftRoomIndex]) {
			turnedOnObj = leftOnlyIntersectorTransform;
		} else if (Map.shouldRoomExist[rightRoomIndex]) {
			turnedOnObj = rightOnlyIntersectorTransform;
		}	
		if (turnedOnObj != null) {
			StartCoroutine(IEUpdateObstacle(turnedOnObj));
		}
	}
	
	IEnumerator IEUpdateObstacle(Transform turnedOnObj) {
		turnedOnObj.gameObject.SetActive(true);
		BoxCollider[] allObstacleColliders = turnedOnObj.GetComponentsInChildren<BoxCollider>();
		// The unwalkable cells are recorded only after the frame ends, not in the same step as
		// activation.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < allObstacleColliders.Length; i++) {
			Map.AddUnwalkable(Map.GetApproximateCoordinate(allObstacleColliders[i].transform.position));
		}
	}
}
