using UnityEngine;

/// <summary>
/// Base for effects restarted via ReEmit; here ReEmit does nothing.
/// </summary>
public class SpecifiedEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	// Called every time a new minion is introduced
	public virtual void ReEmit()
	{
		// Basically destroy all particle and  restart the effect cycle
	}
}
