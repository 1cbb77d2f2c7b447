using UnityEngine;

public class MathUtility : MonoBehaviour {

	// returns slope and intercept of the line through both points
	public static float[] StraightLineEquation(Vector2 startPoint, Vector2 endPoint) {
		// Equal x values divide by zero, giving an infinite or NaN slope rather than an exception.
		float slope = (endPoint.y - startPoint.y) / (endPoint.x - startPoint.x);
		float intercept = startPoint.y - slope * startPoint.x;
		return new float[] {slope, intercept};
	}
}
