/*
 * Plays game sound effects and looping tracks through static calls that all go to the one instance
 * registered in Awake, so Awake must run before any static call. Clips are named by SoundClipEnum,
 * loaded from Resources the first time they are asked for and cached by their enum value. Looping
 * and one-shot players come from two pools of prefab instances. A released player is parked far
 * above the scene and later reused. Looping players in use are tracked in loopClipPlayers, which
 * the mute setter, the clip check and the stop routines read and prune of destroyed entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    // static
    const string loopPlayerPrefab = "Prefabs/AudioSource";
    const string oneShotPlayerPrefab = "Prefabs/AudioSourceOneShot";

    /// <summary>
    /// Instance behind every static member, set in Awake; static calls need Awake to have run
    /// first.
    /// </summary>
    private static SoundManager staticScript = null;

    private bool _isMuted = false;
    public static bool IsMuted
    {
        get
        {
            return staticScript._isMuted;
        }
        // Takes effect at once only on looping players: stale entries are pruned, then each gets
        // volume 0 when muting or 1 when unmuting. One-shot clips read the flag when they are
        // requested.
        set
        {
            staticScript._isMuted = value;
            ValidateLoopPlayers();

            int volume = 1;
            if (value)
                volume = 0;

            for (int i = 0; i < staticScript.loopClipPlayers.Count; i++)
            {
                staticScript.loopClipPlayers[i].GetComponentInChildren<AudioSource>().volume = volume;
            }
        }
    }

    /// <summary>
    /// Cache indexed by the enum's integer value; GetClip fills a slot the first time that clip is
    /// requested.
    /// </summary>
    AudioClip[] audioClips = new AudioClip[500];
    /// <summary>
    /// Every looping player created so far, busy or parked; GetPlayer searches it for a free one.
    /// </summary>
    List<GameObject> audioLoopPlayerObj = new List<GameObject>();
    /// <summary>
    /// Looping players currently assigned a clip, registered by PlayClipLoop and removed by the
    /// stop routines.
    /// </summary>
    List<Transform> loopClipPlayers = new List<Transform>();
    List<GameObject> oneShotPlayerObj = new List<GameObject>();

    // Monobehavior
    void Awake()
    {
        staticScript = this;
    }

    // Static Method

    public static void PlayClip(AudioClip audioClip, float delay, Transform parent)
    {
        staticScript.StartCoroutine(staticScript.IEPlayClip(audioClip, delay, parent));
    }

    /// <summary>
    /// The mute flag is checked once, before the delay. With no parent the manager's own
    /// AudioSource plays the clip; otherwise an AudioSource under the parent is used, and only if
    /// there is none is a pooled one-shot player attached to the parent at its origin.
    /// </summary>
    IEnumerator IEPlayClip(AudioClip audioClip, float delay, Transform parent)
    {
        if(IsMuted == true)
        {
            yield break;
        }

        yield return new WaitForSeconds(delay);

        if (parent == null)
        {
            audio.PlayOneShot(audioClip);
            yield break;
        }
        else
        {
            AudioSource audioSource = parent.GetComponentInChildren<AudioSource>();
            if (audioSource != null)
            {
                audioSource.PlayOneShot(audioClip);
                yield break;
            }
            else
            {
                GameObject clipPlayer = staticScript.GetPlayer(false);

                clipPlayer.transform.parent = parent;
                clipPlayer.transform.localPosition = Vector3.zero;
                AudioSource aSource = clipPlayer.GetComponentInChildren<AudioSource>();

                aSource.PlayOneShot(audioClip);
            }
        }
    }

    public static void PlayClipEnum(SoundClipEnum enumClip)
    {
        PlayClip(staticScript.GetClip(enumClip), 0, null);
    }
    public static void PlayClipEnum(SoundClipEnum enumClip, float delay)
    {
        PlayClip(staticScript.GetClip(enumClip), delay, null);
    }
    public static void PlayClipEnum(SoundClipEnum enumClip, float delay, Transform parent)
    {
        PlayClip(staticScript.GetClip(enumClip), delay, parent);
    }

    /// <summary>
    /// objectID becomes the player's GameObject name, which StopLoopingClip later matches.
    /// </summary>
    public static GameObject PlayClipLoop(SoundClipEnum enumClip, float delay, string objectID)
    {
        return PlayClipLoop(enumClip, delay, objectID, null, false);
    }

    public static GameObject PlayClipLoop(SoundClipEnum enumClip, float delay, string objectID, bool dontDestroyOnLoad)
    {
        return PlayClipLoop(enumClip, delay, objectID, null, dontDestroyOnLoad);
    }

    public static GameObject PlayClipLoop(SoundClipEnum enumClip, float delay, string objectID, Transform parent, bool dontDestroyOnLoad)
    {
        GameObject clipPlayer = staticScript.GetPlayer(true);

        clipPlayer.name = objectID;
        clipPlayer.transform.parent = parent;

        // Without a parent, dontDestroyOnLoad puts the player under the manager's transform
        // instead of leaving it at the scene root.
        if(parent == null && dontDestroyOnLoad == true)
        {
            clipPlayer.transform.parent = staticScript.transform;
        }

        clipPlayer.transform.localPosition = Vector3.zero;

        AudioSource aSource = clipPlayer.GetComponentInChildren<AudioSource>();

        // Set explicitly because a reused player may keep the volume it had before.
        if(IsMuted)
        {
            aSource.volume = 0;
        }
        else
        {
            aSource.volume = 1;
        }

        aSource.clip = staticScript.GetClip(enumClip);

        aSource.PlayDelayed(delay);
        staticScript.loopClipPlayers.Add(clipPlayer.transform);

        return clipPlayer;
    }

    /// <summary>
    /// Looks only at registered looping players and matches by clip name against the enum name; a
    /// match that has stopped playing is skipped and the search goes on.
    /// </summary>
    public static bool IsClipPlaying(SoundClipEnum clipToCheck)
    {
        for(int i=0; i<staticScript.loopClipPlayers.Count; i++)
        {
            if(staticScript.loopClipPlayers[i] == null)
                continue;

            AudioClip checkingClip = staticScript.loopClipPlayers[i].audio.clip;
            if (checkingClip != null && checkingClip.name == clipToCheck.ToString())
            {
                if (staticScript.loopClipPlayers[i].audio.isPlaying == false)
                    continue;

                return true;
            }
        }

        return false;
    }

    public static void StopAllLoopingClips(float fadingTime)
    {
        staticScript.StartCoroutine(staticScript.IEStopAllLoopingClips(fadingTime));
    }

    IEnumerator IEStopAllLoopingClips(float fadingTime)
    {
        ValidateLoopPlayers();

        // The players fade together, each from its own starting volume.
        Transform[] players = loopClipPlayers.ToArray();
        float[] currentVolumes = new float[players.Length];
        for (int i = players.Length - 1; i >= 0; i--)
        {
            currentVolumes[i] = players[i].audio.volume;
        }

        // Ten steps, with fadeRunner running from 9 down to 0, scale each start volume by 0.9, 0.8
        // … 0.0 and wait a tenth of fadingTime after each. With fadingTime 2 that is 0.2 s per
        // step and 2 s in all.
        int fadeRunner = 9;
        while (fadeRunner >= 0)
        {
            for (int i = players.Length - 1; i >= 0; i--)
            {
                // Players destroyed during the fade are skipped here and dropped from the list
                // below.
                if (players[i] != null)
                    players[i].audio.volume = currentVolumes[i] * fadeRunner/10f;
            }
            yield return new WaitForSeconds(0.1f * fadingTime);
            fadeRunner--;
        }

        for (int i = players.Length - 1; i >= 0; i--)
        {
            Transform singlePlayer = players[i];
            if (singlePlayer == null)
            {
                loopClipPlayers.Remove(singlePlayer);
                continue;
            }

            // The starting volume is put back; PlayClipLoop sets the volume again when the
            // pooled player is reused.
            singlePlayer.audio.clip = null;
            singlePlayer.audio.volume = currentVolumes[i];

            // Players are released one per frame, each after the end of the frame in which its
            // clip was cleared.
            yield return new WaitForEndOfFrame();
            HideClipPlayer(singlePlayer.gameObject);
            loopClipPlayers.Remove(singlePlayer);

        }
    }

    /// <summary>
    /// Stale entries are pruned before the coroutine starts, so names can be read from live
    /// players; only the first player with the given name is faded and released.
    /// </summary>
    public static void StopLoopingClip(string objectID, float fadingTime)
    {
        ValidateLoopPlayers();

        staticScript.StartCoroutine(staticScript.IEStopLoopingClip(objectID, fadingTime));
    }

    IEnumerator IEStopLoopingClip(string objectID, float fadingTime)
    {
        for (int i = 0; i < loopClipPlayers.Count; i++)
        {
            Transform singlePlayer = loopClipPlayers[i];

            if (singlePlayer.name == objectID)
            {
                float currentVolume = singlePlayer.audio.volume;

                // Same ten-step fade as IEStopAllLoopingClips: the volume falls by tenths of its
                // start value over fadingTime seconds.
                int fadeRunner = 9;
                while (fadeRunner >= 0)
                {
                    singlePlayer.audio.volume = currentVolume * fadeRunner/10f;
                    yield return new WaitForSeconds(0.1f * fadingTime);
                    fadeRunner--;
                }

                singlePlayer.audio.clip = null;
                // Restores the start volume on the now clipless player before it is parked.
                singlePlayer.audio.volume = currentVolume;

                yield return new WaitForEndOfFrame();
                HideClipPlayer(singlePlayer.gameObject);
                loopClipPlayers.Remove(singlePlayer);
                break;
            }
        }
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries that are still to be checked.
    /// </summary>
    static void ValidateLoopPlayers()
    {
        for (int i = staticScript.loopClipPlayers.Count - 1; i >= 0; i--)
        {
            if (staticScript.loopClipPlayers[i] == null)
            {
                staticScript.loopClipPlayers.RemoveAt(i);
            }
        }
    }

    // Dynamic Method

    AudioClip GetClip(SoundClipEnum enumClip)
    {
        // Loads from Sounds/<folder><enum name> and stores the result. A clip that can't be found
        // leaves its slot null, so it is looked up and logged again on every request.
        if (staticScript.audioClips[(int)enumClip] == null)
        {
            staticScript.audioClips[(int)enumClip] = Resources.Load("Sounds/" + GetFolderFromEnum((int)enumClip) + enumClip.ToString()) as AudioClip;
        }

        if (staticScript.audioClips[(int)enumClip] == null)
            Debug.LogError("We need audio clip Sounds/" + GetFolderFromEnum((int)enumClip) + enumClip.ToString());

        return staticScript.audioClips[(int)enumClip];
        }

    void CreateClipPlayer(bool isLoop)
    {
        // Appends the new instance to the matching pool; GetPlayer takes it as the last element.
        if(isLoop)
        {
            GameObject clipPlayer = Instantiate(Resources.Load(loopPlayerPrefab)) as GameObject;
            audioLoopPlayerObj.Add(clipPlayer);
        }
        else
        {
            GameObject clipPlayer = Instantiate(Resources.Load(oneShotPlayerPrefab)) as GameObject;
            oneShotPlayerObj.Add(clipPlayer);
        }
    }

    void HideClipPlayer(GameObject playerObject)
    {
        // Parking marks a player free: it goes under the manager, to height 1000, and is
        // deactivated. GetPlayer treats any pooled player above height 500 as available.
        if (playerObject == null)
            return;

        playerObject.transform.parent = staticScript.transform;
        playerObject.transform.position = Vector3.up * 1000;
        playerObject.SetActive(false);
    }

    GameObject GetPlayer(bool isLoop)
    {
        // Returns the first free player in the requested pool, or a newly created one, activating
        // it in both cases.
        GameObject foundPlayer = null;

        List<GameObject> playerObjectList;
        if(isLoop)
        {
            playerObjectList = audioLoopPlayerObj;
        }
        else
        {
            playerObjectList = oneShotPlayerObj;
        }

        // Destroyed entries are removed during the scan; length and i step back so that the
        // element shifted into slot i is still checked.
        int length = playerObjectList.Count;
        for (int i = 0; i < length; i++)
        {
            if (playerObjectList[i] != null)
            {
                if (playerObjectList[i].transform.position.y > 500)
                {
                    foundPlayer = playerObjectList[i];
                    break;
                }
            }
            else
            {
                playerObjectList.RemoveAt(i);
                length--;
                i--;
            }
        }

        // A new instance is not parked, so it counts as busy until it is hidden.
        if (!foundPlayer)
        {
            CreateClipPlayer(isLoop);
            foundPlayer = playerObjectList[playerObjectList.Count - 1];
        }

        if (foundPlayer)
        {
            foundPlayer.SetActive(true);
        }
        else
        {
            Debug.LogError("No object created");
        }

        return foundPlayer;
    }

    string GetFolderFromEnum(int clipNumber)
    {
        // Ranges of the enum value choose the subfolder: below 50 Theme/, 50–99 Movement/, 300–309
        // Theme/Win/, 310–319 Theme/Lose/, 320–339 Theme/World/. For example, value 305 loads from
        // Sounds/Theme/Win/; values 100–299 and from 340 up get no subfolder.
        if (clipNumber < 50) // Theme
            return "Theme/";
        if (clipNumber < 100) // Movement
            return "Movement/";
        
        if(clipNumber >= 300 && clipNumber < 310) // Win
            return "Theme/Win/";
        if(clipNumber >= 310 && clipNumber < 320) // Lose
            return "Theme/Lose/";

        if(clipNumber >= 320 && clipNumber < 340) // Cutscene
            return "Theme/World/";

        return string.Empty;
    }
}
