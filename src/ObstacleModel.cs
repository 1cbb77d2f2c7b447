/*
 * Registers obstacles with the map. While enabled it listens for Map.OnMapFinishedLoading. When
 * the map is ready it activates its object and collects the box colliders in its children, then
 * one frame later marks the approximate map cell of each collider that is still active as
 * unwalkable.
 */
using UnityEngine;
using System.Collections;

public class ObstacleModel : MonoBehaviour {
	
	void Awake()
	{
		
	}
	
	
	void OnEnable()
	{
		Map.OnMapFinishedLoading +=  OnMapFinishedLoading;
	}
	
	void OnDisable()
	{
		Map.OnMapFinishedLoading -= OnMapFinishedLoading;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	protected virtual void OnMapFinishedLoading()
	{
		StartCoroutine(IEUpdateObstacle(transform));
	}
	
	protected IEnumerator IEUpdateObstacle(Transform turnedOnObj)
	{
		turnedOnObj.gameObject.SetActive(true);
		BoxCollider[] allObstacleColliders = turnedOnObj.GetComponentsInChildren<BoxCollider>();
		yield return new WaitForEndOfFrame();
		for (int i=0; i<allObstacleColliders.Length; ++i)
		{
			if (allObstacleColliders[i].gameObject.activeInHierarchy)
				Map.AddUnwalkable(Map.GetApproximateCoordinate(allObstacleColliders[i].transform.position));
		}
	}
	
}
