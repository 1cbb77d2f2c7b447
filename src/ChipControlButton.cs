/*
 * Forwards a UI click to receiver by sending it the message named in functionName.
 */
using UnityEngine;

public class ChipControlButton : MonoBehaviour
{
	public GameObject receiver;
	public string functionName = "UpButton";

	void Start ()
	{
	}
	
	void Update ()
	{
	
	}
	
	public void OnClick ()
	{
		receiver.SendMessage (functionName);
	}
}
