/*
 * Turns touch-up and mouse-button-up gestures into OnClick messages on whatever object a ray from
 * the main camera hits. Objects tagged MineDataMonitor act as screens: the hit's texture
 * coordinate is cast again through the camera with the same tag, and the object seen there
 * receives the click.
 */
using UnityEngine;


public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set to whichever instance ran Awake most recently.
    /// </summary>
    private static InputManager staticScript;

    private void Awake()
    {
        InputManager.staticScript = this;
    }

    private void OnEnable()
    {
        Gesture.onTouchUpE += new Gesture.TouchUpHandler(DetectClickedObj);
        Gesture.onMouse1UpE += new Gesture.Mouse1UpHandler(DetectClickedObj);
    }

    private void OnDisable()
    {
        // Removing a newly built delegate works because delegates compare equal when they share
        // the same target and method.
        Gesture.onTouchUpE -= new Gesture.TouchUpHandler(DetectClickedObj);
        Gesture.onMouse1UpE -= new Gesture.Mouse1UpHandler(DetectClickedObj);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void DetectClickedObj(Vector2 mousePos)
    {
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        if (Physics.Raycast(ray, out hitInfo, 1000f))
        {
            if (hitInfo.transform.CompareTag("MineDataMonitor"))
            {
                // Unity reports textureCoord only for mesh collider hits.
                Vector2 textureCoord = hitInfo.textureCoord;
                Camera camera = FindCameraWithTag("MineDataMonitor");
                if (camera != null)
                {
                    // UV coordinates and viewport coordinates both run from 0 to 1, so the touched
                    // point on the screen maps to the same point in the monitor camera's view.
                    ray = camera.ViewportPointToRay(textureCoord);
                    if (Physics.Raycast(ray, out hitInfo, 1000f))
                    {
                        hitInfo.transform.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            else
            {
                hitInfo.transform.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Returns the first enabled camera with the tag, or null; with null, the click on a monitor is
    /// dropped.
    /// </summary>
    private Camera FindCameraWithTag(string tag)
    {
        Camera[] allCameras = Camera.allCameras;
        for (int i = 0; i < allCameras.Length; i++)
        {
            Camera camera = allCameras[i];
            if (camera.CompareTag(tag))
            {
                return camera;
            }
        }
        return null;
    }
}
