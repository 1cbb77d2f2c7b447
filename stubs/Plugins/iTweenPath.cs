// Stand-in for iTweenPath: a named list of path points placed in a scene, looked up by name for iTween's "path".
using System.Collections.Generic;
using UnityEngine;

/// <summary>A path of world points; every enabled one can be found by its pathName (any letter case).</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly List<iTweenPath> enabledPaths = new List<iTweenPath>();

	void Awake() { Register(); }
	void OnEnable() { Register(); }
	void OnDisable() { enabledPaths.Remove(this); }
	void OnDestroy() { enabledPaths.Remove(this); }

	void Register() { if (!enabledPaths.Contains(this)) enabledPaths.Add(this); }

	/// <summary>The points of the path with this name (a copy), or null when no enabled path has it.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		// The name is compared when asked, so a name set after Awake still counts; the newest path wins.
		for (int i = enabledPaths.Count - 1; i >= 0; i--)
		{
			iTweenPath p = enabledPaths[i];
			if (p == null) { enabledPaths.RemoveAt(i); continue; }
			if (string.Equals(p.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
				return p.nodes != null ? p.nodes.ToArray() : new Vector3[0];
		}
		Debug.Log("iTweenPath: no path named \"" + requestedName + "\"");
		return null;
	}
}
