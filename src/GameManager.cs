using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game-wide state kept from scene 0 for the whole run: the GUI skin, the player's chips and loot,
/// difficulty, Facebook login, obstacle tables, and the dialogs, which only this class draws.
/// </summary>
public class GameManager : MonoBehaviour
{
	public GUISkin skin;
	public Texture characterAvatarAtlas;

	#region Static state
	public static GUISkin Skin { get; private set; }
	public static Texture CharacterAvatarAtlas { get; private set; }
	public static int CurrentSceneIndex { get; private set; }

	public static EndGameLoot UnrefinedLoot { get; private set; }
	public static List<BoostChipInfo> AllChipsInfoList { get; private set; }
	public static List<Chip> AllChipsScriptList { get; private set; }
	public static List<BoostChipInfo>[] BoostPack { get; private set; }
	public static List<BoostChipInfo> CurrentBoostPack { get; set; }

	public static int DifficultLevel { get; set; }
	public static int UnlockedDifficultLevel { get; set; }
	public static int CurrentRank { get; set; }
	// The player always plays the Cannoneer.
	public static int UnitNumber { get { return 10; } }

	// Test and balancing flags, off for normal play.
	public static bool IsAutoPlay { get; private set; }
	public static bool IsBalancingUnit { get; private set; }
	public static bool IsBalancingTech { get; private set; }

	public static bool IsFBInited { get; private set; }
	public static string FacebookID { get; private set; }
	public static string UserName { get; private set; }
	public static event Facebook.FacebookDelegate OnFBLoggednInEvent;
	public static event System.Action OnGotFacebookID;

	// Obstacle prefab path -> footprint in cells (x, y).
	public static Dictionary<string, Vector2> IndoorObstacleDict { get; private set; }
	// Constraint tables: only the keys matter.
	public static Dictionary<string, Vector2> CornerObstacleDict { get; private set; }
	public static Dictionary<string, Vector2> TopWallObstacleDict { get; private set; }
	public static Dictionary<string, Vector2> BottomWallObstacleDict { get; private set; }
	public static Dictionary<string, Vector2> LeftWallObstacleDict { get; private set; }
	public static Dictionary<string, Vector2> RightWallObstacleDict { get; private set; }
	public static List<string> RepeatableObstacle { get; private set; }
	public static List<string> OutdoorObstacleDict { get; private set; }
	#endregion

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Scene 1 reads the skin in its own Awake, so everything is ready before the first load.
		Skin = skin;
		CharacterAvatarAtlas = characterAvatarAtlas;
		CurrentSceneIndex = 0;

		UnrefinedLoot = PlayerData.LoadUnrefinedLoot();
		// LoadBoostPack swaps its chips into this list, so the list comes first, sorted by id.
		AllChipsInfoList = PlayerData.LoadOwnedChipList().OrderBy(chip => chip.uniqueID).ToList();
		BoostPack = PlayerData.LoadBoostPack();
		CurrentBoostPack = BoostPack[0];

		UnlockedDifficultLevel = PlayerData.GetUnlockedDifficultLevel();
		DifficultLevel = 1;
		CurrentRank = 0;

		FacebookID = "";
		UserName = "";
		IsFBInited = false;
		FB.Init(OnFBInitComplete);

		UpdateBoostChipScripts();
		InitObstacles();

		IsAutoPlay = false;
		IsBalancingUnit = false;
		IsBalancingTech = false;

		dialogQueue.Clear();
		delayedDialogs.Clear();
		IsHideDialog = false;
	}

	void Update()
	{
		// StartMenu logs out through FB directly; forget the user here.
		if (!FB.IsLoggedIn && (FacebookID != "" || UserName != ""))
		{
			FacebookID = "";
			UserName = "";
		}
	}

	/// <summary>
	/// The level loads at the end of the frame; the index is set at once so callers can test it.
	/// </summary>
	public static void LoadScene(int sceneIndex)
	{
		CurrentSceneIndex = sceneIndex;
		Application.LoadLevel(sceneIndex);
	}

	#region Chips and loot
	public static void GainLoot(EndGameLoot loot)
	{
		UnrefinedLoot.normalChipCount += loot.normalChipCount;
		UnrefinedLoot.rareChipCount += loot.rareChipCount;
		UnrefinedLoot.legendChipCount += loot.legendChipCount;
	}

	public static void UpdateBoostChipScripts()
	{
		AllChipsScriptList = new List<Chip>();
		for (int i = 0; i < AllChipsInfoList.Count; i++)
		{
			AllChipsScriptList.Add(new Chip(AllChipsInfoList[i]));
		}
	}

	/// <summary>
	/// A new chip of the tier (1 common, 2 rare, 3 legend), not yet added anywhere.
	/// </summary>
	public static BoostChipInfo RandomizedChip(int rareType)
	{
		BoostChipInfo chip = new BoostChipInfo();
		chip.uniqueID = NextChipID();
		chip.chipNumber = Random.Range(1, Common.chipNames.Length);
		chip.chipName = Common.chipNames[chip.chipNumber];
		chip.shapeType = Random.Range(0, 9);
		// Level bands match Common.ChipStar: 1-7, 8-14, 15-20.
		switch (rareType)
		{
			case 3:
				chip.level = Random.Range(15, 21);
				break;
			case 2:
				chip.level = Random.Range(8, 15);
				break;
			default:
				chip.level = Random.Range(1, 8);
				break;
		}
		chip.positions = new Vector2[0];
		chip.boardIndex = 0;
		chip.rotation = 0;
		chip.type = Random.Range(0, 3);
		return chip;
	}

	static int NextChipID()
	{
		int id = PlayerData.LatestChipID();
		for (int i = 0; i < AllChipsInfoList.Count; i++)
		{
			id = Mathf.Max(id, AllChipsInfoList[i].uniqueID);
		}
		return id + 1;
	}

	/// <summary>
	/// Adds an identified chip in uniqueID order and saves at once; boards are not touched.
	/// </summary>
	public static void AddChip(BoostChipInfo chipInfo)
	{
		int index = AllChipsInfoList.Count;
		while (index > 0 && AllChipsInfoList[index - 1].uniqueID > chipInfo.uniqueID)
		{
			index--;
		}
		AllChipsInfoList.Insert(index, chipInfo);
		PlayerData.SaveOwnedChipList(AllChipsInfoList);
		PlayerData.SetLatestChip(Mathf.Max(chipInfo.uniqueID, PlayerData.LatestChipID()));
	}
	#endregion

	#region Units
	// Atlas of 4 x 4 avatars, unit 1 at the top left, row by row.
	public static Rect GetAvatarRectAtlasByNumber(int unitNumber)
	{
		int cell = unitNumber - 1;
		int col = cell % 4;
		int row = cell / 4;
		return new Rect(col / 4f, 1 - (row + 1) / 4f, 1 / 4f, 1 / 4f);
	}

	public static string GetMinionPrefixByTech(TechEnum[] techs)
	{
		if (techs == null || techs.Length == 0)
			return "";
		switch (techs[0])
		{
			case TechEnum.RANGE:
				return "Long-range";
			case TechEnum.ATTACKSPEED:
				return "Rapid";
			case TechEnum.KNOCKBACK:
				return "Heavy";
			case TechEnum.HIGHTJUMP:
				return "Jumping";
			case TechEnum.REGEN:
				return "Regenerating";
			case TechEnum.LIFESTEAL:
				return "Vampiric";
			case TechEnum.PARALYZE:
				return "Paralyzing";
			case TechEnum.ARMOR:
				return "Armored";
			case TechEnum.MOVEMENT:
				return "Swift";
		}
		return "";
	}
	#endregion

	#region Obstacles
	const string obstaclePath = "Prefabs/Obstacles/";

	static void InitObstacles()
	{
		IndoorObstacleDict = new Dictionary<string, Vector2>();
		IndoorObstacleDict.Add(obstaclePath + "Crate", new Vector2(1, 1));
		IndoorObstacleDict.Add(obstaclePath + "Barrel", new Vector2(1, 1));
		IndoorObstacleDict.Add(obstaclePath + "Console", new Vector2(2, 1));
		IndoorObstacleDict.Add(obstaclePath + "Locker", new Vector2(1, 2));
		IndoorObstacleDict.Add(obstaclePath + "Generator", new Vector2(2, 2));

		CornerObstacleDict = new Dictionary<string, Vector2>();
		CornerObstacleDict.Add(obstaclePath + "Generator", new Vector2(2, 2));
		TopWallObstacleDict = new Dictionary<string, Vector2>();
		TopWallObstacleDict.Add(obstaclePath + "Console", new Vector2(2, 1));
		BottomWallObstacleDict = new Dictionary<string, Vector2>();
		LeftWallObstacleDict = new Dictionary<string, Vector2>();
		LeftWallObstacleDict.Add(obstaclePath + "Locker", new Vector2(1, 2));
		RightWallObstacleDict = new Dictionary<string, Vector2>();

		RepeatableObstacle = new List<string>();
		RepeatableObstacle.Add(obstaclePath + "Crate");
		RepeatableObstacle.Add(obstaclePath + "Barrel");

		OutdoorObstacleDict = new List<string>();
		OutdoorObstacleDict.Add(obstaclePath + "Crate");
		OutdoorObstacleDict.Add(obstaclePath + "Barrel");
	}
	#endregion

	#region Facebook
	static void OnFBInitComplete()
	{
		IsFBInited = true;
		// A session kept from an earlier run needs the name too.
		if (FB.IsLoggedIn)
		{
			FB.API("/me", Facebook.HttpMethod.GET, OnGotMe);
		}
	}

	public static void LoginFacebook()
	{
		FB.Login("email,publish_actions", OnLoggedIn);
	}

	static void OnLoggedIn(FBResult result)
	{
		if (OnFBLoggednInEvent != null)
			OnFBLoggednInEvent(result);
		if (FB.IsLoggedIn)
		{
			FB.API("/me", Facebook.HttpMethod.GET, OnGotMe);
		}
	}

	static void OnGotMe(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError("Facebook /me failed: " + result.Error);
			return;
		}
		Dictionary<string, object> me = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
		if (me == null || !me.ContainsKey("id"))
		{
			Debug.LogError("Facebook /me gave no id: " + result.Text);
			return;
		}
		FacebookID = me["id"].ToString();
		UserName = me.ContainsKey("name") && me["name"] != null ? me["name"].ToString() : "";
		if (OnGotFacebookID != null)
			OnGotFacebookID();
		PHPHandler.GetInfo(FacebookID);
	}
	#endregion

	#region Dialogs
	class Dialog
	{
		public string message;
		public float seconds;
		// null for a timed dialog
		public string buttonText;
		public DialogPosEnum position;
		public System.Action onClosed;
		public float showTime;
		public float endTime = -1;
	}

	// Shown one at a time in arrival order; delayed ones join the queue when due.
	// Times are real time, since the battle pauses with timeScale 0.
	static List<Dialog> dialogQueue = new List<Dialog>();
	static List<Dialog> delayedDialogs = new List<Dialog>();
	static GUIStyle dialogStyle;

	public static bool IsHideDialog { get; set; }

	public static void ShowDialog(string message, float seconds, DialogPosEnum position)
	{
		dialogQueue.Add(new Dialog { message = message, seconds = seconds, position = position });
	}

	// 9999 seconds keeps it until the button is pressed.
	public static void ShowClosableDialog(string message, float seconds, string buttonText, DialogPosEnum position, System.Action onClosed = null)
	{
		dialogQueue.Add(new Dialog { message = message, seconds = seconds, buttonText = buttonText, position = position, onClosed = onClosed });
	}

	public static void ShowDelayedDialog(string message, float delay, float duration, DialogPosEnum position)
	{
		delayedDialogs.Add(new Dialog { message = message, seconds = duration, position = position, showTime = Time.realtimeSinceStartup + delay });
	}

	static Dialog CurrentDialog()
	{
		float now = Time.realtimeSinceStartup;
		for (int i = 0; i < delayedDialogs.Count; i++)
		{
			if (delayedDialogs[i].showTime <= now)
			{
				dialogQueue.Add(delayedDialogs[i]);
				delayedDialogs.RemoveAt(i--);
			}
		}
		while (dialogQueue.Count > 0)
		{
			Dialog dialog = dialogQueue[0];
			if (dialog.endTime < 0)
				dialog.endTime = now + dialog.seconds;
			if (now < dialog.endTime)
				return dialog;
			CloseDialog();
		}
		return null;
	}

	static void CloseDialog()
	{
		Dialog dialog = dialogQueue[0];
		dialogQueue.RemoveAt(0);
		if (dialog.onClosed != null)
			dialog.onClosed();
	}

	void OnGUI()
	{
		Dialog dialog = CurrentDialog();
		if (dialog == null || IsHideDialog)
			return;

		if (dialogStyle == null)
		{
			dialogStyle = new GUIStyle(Skin.box);
			dialogStyle.wordWrap = true;
		}
		dialogStyle.fontSize = Mathf.RoundToInt(Screen.height / 30f);

		// A closable dialog has its button just below the message.
		float buttonHeight = Screen.height * 0.08f;
		float buttonSpace = dialog.buttonText != null ? buttonHeight * 1.5f : 0;
		Rect rect;
		if (dialog.position == DialogPosEnum.RIGHTBOTTOM)
		{
			float width = Screen.width * 0.3f;
			float height = Screen.height * 0.1f;
			float margin = Screen.height * 0.03f;
			rect = new Rect(Screen.width - width - margin, Screen.height - height - margin - buttonSpace, width, height);
		}
		else
		{
			float width = Screen.width * 0.5f;
			float height = Screen.height * 0.25f;
			rect = new Rect((Screen.width - width) / 2, (Screen.height - height - buttonSpace) / 2, width, height);
		}
		GUI.Box(rect, dialog.message, dialogStyle);

		if (dialog.buttonText != null)
		{
			float buttonWidth = buttonHeight * 3;
			Rect buttonRect = new Rect(rect.x + (rect.width - buttonWidth) / 2, rect.y + rect.height + buttonHeight * 0.25f, buttonWidth, buttonHeight);
			if (GUI.Button(buttonRect, dialog.buttonText, Skin.button))
			{
				CloseDialog();
			}
		}
	}
	#endregion
}
