/*
 * Static helpers for a Unity game: frame-rate-scaled damped turning and look-at, circle and
 * ground-plane geometry, weighted random picks, atlas UV rectangles, ordinal strings and error
 * logging. The methods keep no shared state. Each damped rotation moves only a fraction of the way
 * per call, so it must run every frame to reach its target. RandomedAction builds on ListIntSum,
 * and Cnk builds on Factorial_n.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utility : MonoBehaviour
{
#region Unity flows
	// Use this for initialization
	void Start ()
	{
	
	}
	
#endregion
 
#region Util Function
	/// <summary>
	/// Only yaw is damped. The object's current pitch is kept and roll is reset to zero.
	/// </summary>
	public static void DampedRotateKeepXAxis(float dampRate, Vector3 localLookDirection, GameObject controlGameObject) {
		float currentAngle	= controlGameObject.transform.eulerAngles.y;
		float targetAngle		= Quaternion.LookRotation (localLookDirection).eulerAngles.y;
		
		// The step fraction is dampRate times frame time, so dampRate 5 at 0.02 s covers 10% of
		// the remaining angle. LerpAngle turns the short way across the 0/360 seam.
		currentAngle = Mathf.LerpAngle (currentAngle, targetAngle, dampRate * Time.deltaTime);
		
		controlGameObject.transform.rotation = Quaternion.Euler (controlGameObject.transform.eulerAngles.x, currentAngle, 0);
	}
	
	public static void DampedRotate (float dampRate, Vector3 lookDirection, GameObject controlGameObject) {
		if (lookDirection == Vector3.zero)	return;
		
		float currentAngle	= controlGameObject.transform.eulerAngles.y;
		float targetAngle		= Quaternion.LookRotation (lookDirection).eulerAngles.y;
		
		currentAngle = Mathf.LerpAngle (currentAngle, targetAngle, dampRate * Time.deltaTime);
		
		controlGameObject.transform.rotation = Quaternion.Euler (0, currentAngle, 0);
	}
	
	/// <summary>
	/// The target is recomputed from the current yaw on every call, so repeated calls keep turning
	/// instead of settling. Scaling by fixedDeltaTime suits calls from FixedUpdate.
	/// </summary>
	public static void DampedRotate (float dampRate, float changeAngle, GameObject controlGameObject) {
		float currentAngle = controlGameObject.transform.eulerAngles.y;
		float targetAngle = currentAngle + changeAngle;
		
		currentAngle = Mathf.LerpAngle (currentAngle, targetAngle, dampRate * Time.fixedDeltaTime);
		
		controlGameObject.transform.rotation = Quaternion.Euler (0, currentAngle, 0);
	}

	
	public static void SmoothLookAt (float dampRate, Vector3 targetPosition, Transform controlTransform) {
		Quaternion rotation = Quaternion.LookRotation (targetPosition - controlTransform.position);
		controlTransform.rotation = Quaternion.Slerp (controlTransform.rotation, rotation, Time.deltaTime * dampRate);
	}
	
	public static GameObject GetHighestParent (GameObject obj) {
		GameObject tempObj = obj;
		while (tempObj.transform.parent) tempObj = tempObj.transform.parent.gameObject;
		return tempObj;
	}
	
	public static Vector3 GetPointOnCycle (Vector3 center, float radius, float angle) {
		float x = center.x + (radius * Mathf.Cos(angle));
		float z = center.z + (radius * Mathf.Sin(angle));
		return new Vector3(x, center.y, z);
	}
	
	public static string Indent (int count) {
		return string.Empty.PadLeft (count);
	}
	public static int BoolToInt (bool obj) {
		if (obj == true) return 1;
		return 0;
	}
	
	
	public static bool IntToBool (int obj) {
		if (obj == 1) return true;
		return false;
	}
	
	// Calc foot's position at Map
	public static Vector3 PointAtMap (Vector3 cameraPosition, Vector3 mousePoint) {
		// Follows the line from the camera through mousePoint down to the plane y = 0. For
		// example, camera (0,10,0) and point (1,9,0) give a slope of -1, so X = -10 * -1 + 0 = 10.
		float x = ((mousePoint.x - cameraPosition.x) / (mousePoint.y - cameraPosition.y));
		float X = ((-cameraPosition.y) * x) + cameraPosition.x;
		
		float z = ((mousePoint.z - cameraPosition.z) / (mousePoint.y - cameraPosition.y));
		float Z = ((-cameraPosition.y) * z) + cameraPosition.z;
		
		return new Vector3 (X, 0, Z);
	}
	
	public static bool InValidClickArea (Vector3 mousePoint) {
		// Clicks in the rightmost 20% of the screen width are rejected.
		if (mousePoint.x > Screen.width * 0.8f) {
			return false;
		}
		return true;
	}
	
	public static float Cnk (int n, int k) {
		// Computed in float. Cnk(5,2) = 120 / (2 * 6) = 10.
		return Factorial_n(n) / (Factorial_n(k) * Factorial_n(n-k));
	}
	
	/// <summary>
	/// Returns 1 for any n of 1 or less, negatives included.
	/// </summary>
	public static float Factorial_n (int n) {
		float value = 1;
		for (int i = 2;i <= n;i++) {
			value = value * i;
		}
		return value;
	}

	public static int ListIntSum (List<int> valueList) {
		int value = 0;
		foreach (int item in valueList) {
			value += item;
		}
		return value;
	}
	
	public static int RandomedAction (List<int> valueList) {
		// The integer Random.Range excludes its maximum, so count is uniform over 1..sum. With
		// weights [2,3], counts 1–2 pick index 0 and counts 3–5 pick index 1.
		int count = Random.Range (1, ListIntSum (valueList) + 1);
		int temp = 0;
		for (int i = 0;i < valueList.Count;i++) {
			temp += valueList[i];
			if (count <= temp) return i;
		}
		// Reached only if no running total reaches count, for example with an empty list.
		return 0;
	}
	
	public static void LogAllPoints (List<Vector2> pointsToLog) {
		for (int i = 0;i < pointsToLog.Count;i++) {
			Debug.Log (pointsToLog[i].ToString ());
		}		
	}
		
	public static Rect GetRectInAtlasByIndex (int index, int widthPerImage, int heightPerImage, Texture atlasTex) {
		// A height of zero means square cells.
		if (heightPerImage == 0) heightPerImage = widthPerImage;
		int widthPerLine = (atlasTex.width / widthPerImage);
		int line = (index / widthPerLine);
		int vertical = (index % widthPerLine);
		
		float width = (widthPerImage * 1.0f) / atlasTex.width;
		float height = (heightPerImage * 1.0f) / atlasTex.height;
		
		// UV y grows upward, so rows are counted down from the top. In a 256×256 atlas with 64 px
		// cells there are 4 per row, and index 5 gives row 1, column 1, so the rect is (0.25, 0.5,
		// 0.25, 0.25).
		return new Rect (width * vertical, 1.0f - height - (height * line), width, height);
	}
	
	public static string ToOrdinalString(int number) {
        int lastTwo = (number % 100);
        // Numbers ending in 11, 12 or 13 take "th" whatever their last digit.
        if (lastTwo >= 11 && lastTwo <= 13) return number + "th";
        int m = (number % 10);
        switch (m) {
        case 1: return number + "st";
        case 2: return number + "nd";
        case 3: return number + "rd";
        default: return number + "th";
        }
    }
	
	public static void LogError (string error) {
		Debug.LogError(error);
		// The error is also forwarded to FlurryAndroid with fixed id and class strings.
		FlurryAndroid.onError(error, "errorID", "errorClass");
	}
#endregion
}
