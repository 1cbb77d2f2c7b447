using UnityEngine;
using System.Collections.Generic;

public class ScrollingMultiUVs : MonoBehaviour {
	
	public List<int> materialIndices = new List<int>();
	public List<Vector2> uvAnimationRates = new List<Vector2>();
	
	private List<int> doneAlready = new List<int>(); //somehow this seems to fix a bug in the code
	
	void Update() {
		// Because this is emptied each Update, each entry is offset at most once per frame.
		doneAlready.Clear();
	}
	
	void LateUpdate()
	{
		if (renderer.enabled)
		{
			for(int i=0; i<materialIndices.Count; i++) // for each index 
			{
				if(doneAlready.Contains(i))
				{
					return;
				}
				Vector2 uvOffset = renderer.sharedMaterials[materialIndices[i]].mainTextureOffset; //get current offset
				uvOffset += (uvAnimationRates[i]*Time.deltaTime); //have function to animate material while keeping it in bounds
				// Only Y wraps at 100, and X grows without bound. The write goes to shared
				// materials, so every renderer using them scrolls.
				if (uvOffset.y >= 100) {
					uvOffset.y -= 100;	
				}
				renderer.sharedMaterials[materialIndices[i]].SetTextureOffset("_MainTex", uvOffset); //set offset of that texture.
				doneAlready.Add(i);
			}
		}
	}
}
