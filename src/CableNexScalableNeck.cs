/*
 * Each frame, places this object midway between a fixed world point and a moving transform, aims
 * it along the gap, and scales its Z to span it.
 */
using UnityEngine;

public class CableNexScalableNeck : MonoBehaviour {
    public Vector3 firstAnchorPos;
    public Transform secondAnchorTransform;
    
    Transform myTransform;
    float pieceLength = 0.1f;
    void Start() {
        myTransform = transform;
    }
    void Update() {
        myTransform.position = (secondAnchorTransform.position + firstAnchorPos) / 2;
        myTransform.forward = secondAnchorTransform.position - firstAnchorPos;
        // With the ends 2 units apart, Z scale is 2 / 0.1 = 20.
        myTransform.localScale = new Vector3(1, 1, (secondAnchorTransform.position - firstAnchorPos).magnitude / pieceLength);
    }
}
