/*
 * Plays sprite-sheet animations drawn with the immediate-mode GUI. The static play methods create
 * the singleton component if needed, find the atlas texture by enum name in the inspector-assigned
 * preloadAtlases, read its frame count and frame size from the parallel arrays at the same index,
 * and queue an AnimatingAtlas record. Update moves each record's frame index forward on a timer
 * and removes one-shot records once they finish. OnGUI draws each record's current frame,
 * optionally rotated. StopPlaying removes a record by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedAtlasManager : MonoBehaviour
{
    static AnimatedAtlasManager staticScript;

    /// <summary>
    /// These are parallel arrays: entry i of the width, height and count arrays gives the frame
    /// size in pixels and the number of frames of preloadAtlases[i]. Awake logs an error when the
    /// width or count array lengths differ from the atlas array.
    /// </summary>
    public Texture[] preloadAtlases;
    public int[] preloadAtlasesWidth;
    public int[] preloadAtlasesHeight;
    public int[] preloadAtlasesCount;

    /// <summary>
    /// Maps an enum name to its atlas and is filled on first request. A name with no matching atlas
    /// is stored as null.
    /// </summary>
    private Dictionary<string, Texture> imageDict = new Dictionary<string, Texture>();

    /// <summary>
    /// Active playbacks in start order. OnGUI draws them in this order, so later ones appear over
    /// earlier ones.
    /// </summary>
    private List<AnimatingAtlas> playingGiftIndexDict = new List<AnimatingAtlas>();

    void Awake()
    {
        staticScript = this;
        if (preloadAtlases.Length != preloadAtlasesWidth.Length)
        {
            Debug.LogError("preloadAtlases and preloadAtlasesWidth not match");
        }
        if(preloadAtlases.Length != preloadAtlasesCount.Length)
        {
            Debug.LogError("preloadAtlases and preloadAtlasesCount not match");
        }
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // While GamePresentation reports paused, its own DeltaTime drives the animations in place
        // of Unity's frame time.
        float time = Time.deltaTime;
        if (GamePresentation.staticScript != null && GamePresentation.IsPaused)
        {
            time = GamePresentation.DeltaTime;
        }
        for (int i = 0; i < playingGiftIndexDict.Count; i++)
        {
            float changeImageInterval = playingGiftIndexDict[i].changeImageInterval;
            // Time is only added while the timer is below the interval, and at most one frame
            // advances per Update; the excess is carried over. With interval 0.1 and a 0.25 s
            // frame, the timer reaches 0.25, advances once and keeps 0.15, then advances again on
            // the next Update without adding time, leaving 0.05.
            if (playingGiftIndexDict[i].timeSinceLastChangeImage < changeImageInterval)
            {
                playingGiftIndexDict[i].timeSinceLastChangeImage += time;
            }
            if (playingGiftIndexDict[i].timeSinceLastChangeImage >= changeImageInterval)
            {
                playingGiftIndexDict[i].timeSinceLastChangeImage -= changeImageInterval;
                playingGiftIndexDict[i].currentImageIndex++;
                // Reaching numberOfImages means the last frame, numberOfImages - 1, has been shown
                // for a full interval.
                if (playingGiftIndexDict[i].currentImageIndex == playingGiftIndexDict[i].numberOfImages)
                {
                    if (playingGiftIndexDict[i].isLoop)
                    {
                        playingGiftIndexDict[i].currentImageIndex = 0;
                    }
                    else
                    {
                        // This entry itself is removed, and i steps back so the next entry is
                        // still updated this frame.
                        playingGiftIndexDict.RemoveAt(i);
                        i--;
                    }
                }
            }

        }
    }



    public static void PlayAnimatedImage(Rect _imageRect, GIFTNAMEENUM _giftName, int giftIndex, float _changeImageInterval)
    {
        PlayAnimatedImageRotate(_imageRect, _giftName, giftIndex, _changeImageInterval, 0, true);
    }

    public static void PlayAnimatedImageRotate(Rect _imageRect, GIFTNAMEENUM _giftName, int giftIndex, float _changeImageInterval, float rotate, bool isLoop)
    {
        if (staticScript == null)
        {
            GameObject singelton = new GameObject("AnimatedAtlasManager");
            staticScript = singelton.AddComponent<AnimatedAtlasManager>();
        }
        Texture frameImages;
        bool haveImage = staticScript.imageDict.TryGetValue(_giftName.ToString(), out frameImages);
        if (!haveImage)
        {
            frameImages = staticScript.GetImages(_giftName);
            staticScript.imageDict.Add(_giftName.ToString(), frameImages);
        }
        // Textures are cached by name. If the atlas is unknown, index is -1 and nothing is played.
        int index = System.Array.IndexOf(staticScript.preloadAtlases, frameImages);
        if (index < 0)
            return;
        // frameImages was found in preloadAtlases, so index picks its frame count and frame size
        // from the parallel arrays.
        int numberOfImages = staticScript.preloadAtlasesCount[index];
        int widthPerImage = staticScript.preloadAtlasesWidth[index];
        int heightPerImage = staticScript.preloadAtlasesHeight[index];

        AnimatingAtlas anim = new AnimatingAtlas();
        anim.giftID = giftIndex;
        anim.displayRect = _imageRect;
        anim.frameImages = frameImages;
        anim.currentImageIndex = 0;
        anim.currentRotateAngle = rotate;
        anim.changeImageInterval = _changeImageInterval;
        anim.isLoop = isLoop;
        anim.numberOfImages = numberOfImages;
        anim.widthPerImage = widthPerImage;
        anim.heightPerImage = heightPerImage;

        staticScript.playingGiftIndexDict.Add(anim);
    }

    public static void StopPlaying(int giftIndex)
    {
        // Only the first playback with a matching id, in start order, is removed.
        for (int i = 0; i < staticScript.playingGiftIndexDict.Count; i++)
        {
            if (staticScript.playingGiftIndexDict[i].giftID == giftIndex)
            {
                staticScript.playingGiftIndexDict.RemoveAt(i);
                break;
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = 1;
        for (int i = 0; i < playingGiftIndexDict.Count; i++)
        {
            
            float rotate = playingGiftIndexDict[i].currentRotateAngle;
            if(rotate != 0)
            {
                // The GUI matrix is rotated about the rect centre for this draw and then rotated
                // back, so the angle does not carry over to later entries.
                GUIUtility.RotateAroundPivot(rotate , playingGiftIndexDict[i].displayRect.center);
            }
            // Utility.GetRectInAtlasByIndex supplies the texture-coordinate rect of the current
            // frame. DrawTextureWithTexCoords stretches that part of the atlas over displayRect.
            Rect rectInAtlas = Utility.GetRectInAtlasByIndex(playingGiftIndexDict[i].currentImageIndex, playingGiftIndexDict[i].widthPerImage, playingGiftIndexDict[i].heightPerImage, playingGiftIndexDict[i].frameImages);
            GUI.DrawTextureWithTexCoords(playingGiftIndexDict[i].displayRect, playingGiftIndexDict[i].frameImages, rectInAtlas);

            if (rotate != 0)
            {
                GUIUtility.RotateAroundPivot(-rotate, playingGiftIndexDict[i].displayRect.center);
            }

        }
    }



    private Texture GetImages(GIFTNAMEENUM giftName)
    {
        for (int i = 0; i < staticScript.preloadAtlases.Length; i++)
        {
            if (staticScript.preloadAtlases[i].name == giftName.ToString())
            {
                return staticScript.preloadAtlases[i];
            }
        }
        Debug.LogError("No texture with the name " + giftName.ToString() + " in preloadtatlas yet");
        return null;
    }
}

/// <summary>
/// State of one playback: the atlas and target rect, the frame timer and frame index that Update
/// advances, and whether it loops.
/// </summary>
public class AnimatingAtlas
{
    public int giftID;
    public GIFTNAMEENUM giftName;
    public float timeSinceLastChangeImage = 0;
    public float changeImageInterval;
    public int currentImageIndex;
    public Rect displayRect;
    public Texture frameImages;
    public int widthPerImage;
    public int heightPerImage;
    public float currentRotateAngle;
    public bool isLoop;
    public int numberOfImages;
}
