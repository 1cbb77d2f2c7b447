using UnityEngine;
 

//This script functions as a UI button

public class TextureButton : MonoBehaviour 
	{
		/// <summary>
		/// Must be assigned in the editor.
		/// </summary>
		public Transform receiver;
		public string functionName = null;

		// Use this for initialization
		void Start () 
			{
				
			}
	
		// Update is called once per frame
		void Update () 
			{
				
			}
		
		/// <summary>
		/// DontRequireReceiver means a missing method on the receiver is ignored; a null receiver
		/// still throws here.
		/// </summary>
		void OnClick () 
			{
				//We call a specific function on the game object specified
				receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);		
			}
	}
