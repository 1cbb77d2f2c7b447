/*
 * Creates a TotemScript from the inspector's totemNumber in Awake and advances it by the frame
 * time in each Update.
 */
using UnityEngine;

public class TotemObject : MonoBehaviour
{
    TotemScript totemScript;
    public int totemNumber;

    void Awake()
    {
        totemScript = new TotemScript(totemNumber);
    }

    void Update()
    {
        totemScript.Update(Time.deltaTime);
    }
}
