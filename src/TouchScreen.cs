/*
 * On start, plays the AdvancingtheTroops clip as a loop named after itself and kept under the
 * sound manager, then calls GameManager.LoadScene with 1.
 */
using UnityEngine;

public class TouchScreen : MonoBehaviour
{
    void Start()
    {
        SoundManager.PlayClipLoop(SoundClipEnum.AdvancingtheTroops, 0, SoundClipEnum.AdvancingtheTroops.ToString(), true);
        GameManager.LoadScene(1);
    }

    void Update()
    {

    }
}
