// Stand-in for SplineTrailRenderer: a trail component that records where its object has been (drawing nothing), cleared by Clear().
using System.Collections.Generic;
using UnityEngine;

public class SplineTrailRenderer : MonoBehaviour
{
	/// <summary>The most points kept; the oldest goes first.</summary>
	const int MaxPoints = 200;

	readonly List<Vector3> points = new List<Vector3>();

	void LateUpdate()
	{
		Vector3 p = transform.position;
		if (points.Count > 0 && points[points.Count - 1] == p) return;
		points.Add(p);
		if (points.Count > MaxPoints) points.RemoveAt(0);
	}

	/// <summary>Forgets the trail.</summary>
	public void Clear()
	{
		points.Clear();
	}
}
