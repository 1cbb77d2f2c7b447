/*
 * Drives a start menu: the object loops along an iTween path while OnGUI draws a right-side panel
 * with login, high score, ranking, play, difficulty and chip buttons. Start builds the path and
 * the layout rects, and InitRect must run before InitStyle because the font size comes from
 * difficultySwitchRect. Ranking and score requests go out through PHPHandler and return through
 * static events subscribed in OnEnable. The isLoading, isShowingRanking and
 * reloadingRankingAllowCountdown flags decide whether the panel or the ranking table is drawn. A
 * second camera mode moves the main camera to an inspector-set pose for mine data and back.
 */
using System.Collections;
using UnityEngine;

public class StartMenu : MonoBehaviour 
{
	Transform myTransform;
	public Transform itweenLookAt;
#region Rect

	/// <summary>
	/// Built once in Start and reused by ChangeToNormalMode to restart the same loop.
	/// </summary>
	private Hashtable movePath;
	private int highScore;
	void Awake () 
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		// Handlers are removed again in OnDisable, so a disabled menu stops receiving these static
		// events.
		PHPHandler.OnGetScoreBoardDone += OnRankingTableReceived;
		PHPHandler.OnGetInfo += OnGetScoreFromServer;
	}

	void OnDisable()
	{
		PHPHandler.OnGetScoreBoardDone -= OnRankingTableReceived;
		PHPHandler.OnGetInfo -= OnGetScoreFromServer;
	}

	void Start()
	{
		if(movePath == null)
		{
			movePath = new Hashtable();
			movePath.Add("path",iTweenPath.GetPath("startmenu"));
			movePath.Add("looktarget",itweenLookAt);
			// One pass along the path takes 10 seconds; the loop type restarts it from the
			// beginning.
			movePath.Add("time",10);
			movePath.Add("looptype",iTween.LoopType.loop);
			movePath.Add("easetype",iTween.EaseType.linear);
		}
		iTween.MoveTo(gameObject,movePath);
		
		InitRect();
		InitStyle();
		highScore = PlayerData.LoadHighScore();
		// Started after InitRect so mineDataButtonRect already holds its base size.
		StartCoroutine(PumpRect(1));
		Debug.Log(GameManager.UnrefinedLoot.HasLoot());
		Debug.Log(PlayerPrefs.GetInt("InformMineData"));
		// The pref flips to 1 before the dialog, so this notice appears only once while loot
		// exists.
		if(GameManager.UnrefinedLoot.HasLoot() && PlayerPrefs.GetInt("InformMineData") == 0)
		{
			PlayerPrefs.SetInt("InformMineData",1);
			GameManager.ShowClosableDialog("Congratulation! You have got a chip card, go to Mine Data menu to analyze it.",9999,"GREAT",DialogPosEnum.CENTER);
		}
	}
	
	Rect menuPanelRect, facebookNameRect, logoutButtonRect, playRect, difficultySwitchRect, chipRect, highscoreRect, rankingButtonRect, mineDataButtonRect;
	GUIStyle switchButtonStyle;
	
	/// <summary>
	/// Layout scales with screen height. For 1920x1080 the panel is 432 wide at x 1488, and buttons
	/// are 345.6 wide and 86.4 high. The child rects are relative to the panel because OnGUI draws
	/// them inside BeginGroup.
	/// </summary>
	void InitRect()
	{
		float height = Screen.height;
		float width = height/2.5f;
		float x = Screen.width - width;
		float y = 0;
		menuPanelRect = new Rect(x,y,width,height);
		
		facebookNameRect = new Rect(width*0.1f, height*0.1f, width*0.8f, height);

		logoutButtonRect = new Rect(width*0.1f, height*0.2f, width*0.8f, width*0.8f*32/128);
		
		highscoreRect = new Rect(width*0.1f, height*0.3f, width*0.8f, height*0.15f);
		rankingButtonRect = new Rect(width*0.1f, height*0.4f, width*0.8f, width*0.8f*32/128);
		
		
		playRect = new Rect(width*0.1f, height*0.8f, width*0.8f, width*0.8f*32/128);
		
		chipRect = new Rect(width*0.1f, height*0.9f, width*0.8f, width*0.8f*32/128);
		
	
		
		difficultySwitchRect = playRect;
		// Height follows a 250:66 aspect (91.2 for a 345.6 width), and the rect sits 10% of screen
		// height above PLAY.
		difficultySwitchRect.height = difficultySwitchRect.width*66/250;
		difficultySwitchRect.y = playRect.y - height*0.1f;
		mineDataButtonRect = rankingButtonRect;
		// Drawn after EndGroup, so these are screen coordinates: bottom-left, half a button height
		// above the rim.
		mineDataButtonRect.x = Screen.width*0.05f;
		mineDataButtonRect.y = Screen.height - mineDataButtonRect.height*1.5f;
		
	}
	void InitStyle()
	{
		switchButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("switch_button"));
		// 30% of the switch height (91.2 gives 27), and the same value is used as left padding.
		switchButtonStyle.fontSize = Mathf.RoundToInt(difficultySwitchRect.height*0.3f);
		switchButtonStyle.padding.left = switchButtonStyle.fontSize;
	}
#endregion
	bool isShowingRanking, isLoading;
	float reloadingRankingAllowCountdown;
	void Update()
	{
		if(reloadingRankingAllowCountdown>0)
		{
			// Set to 5 when a ranking arrives; while positive the panel stays hidden.
			reloadingRankingAllowCountdown -= Time.deltaTime;
		}
		// Checked every frame because the chip list can fill after Start; the pref makes it fire
		// only once.
		if(GameManager.AllChipsInfoList.Count > 0 && PlayerPrefs.GetInt("InformChipFunction") == 0)
		{PlayerPrefs.SetInt("InformChipFunction",1);
			GameManager.ShowClosableDialog("Chip! You have got an identified chip card, it could greatly enhanced your robot ability. Click on the \"CHIPS\" button to open the chip board'.",9999,"GREAT",DialogPosEnum.CENTER);
		}
	}
	void OnGUI()
	{
		// The menu stays hidden for the first second of the level unless the player is already
		// logged in.
		if(Time.timeSinceLevelLoad >= 1 || FB.IsLoggedIn)
		{
			if(!isShowingRanking && !isLoading && reloadingRankingAllowCountdown <= 0)
			{
				GUI.BeginGroup(menuPanelRect,string.Empty,GameManager.Skin.box);
				if(FB.IsLoggedIn)
				{
					GUI.Label(facebookNameRect,"Welcome " + GameManager.UserName,GameManager.Skin.label);
					if(GUI.Button(logoutButtonRect,"Logout",GameManager.Skin.GetStyle("facebook_button")))
					{
						FB.Logout();
					}
				}
				else if(GameManager.IsFBInited && GUI.Button(logoutButtonRect,"Login",GameManager.Skin.GetStyle("facebook_button")))
				{
					GameManager.LoginFacebook();
				}
				
				
				GUI.Label(highscoreRect,"High Score " + highScore, GameManager.Skin.label);
				if(GUI.Button(rankingButtonRect,"RANKING",GameManager.Skin.button))
				{
					// Hides the panel until OnRankingTableReceived clears the flag.
					isLoading = true;
					PHPHandler.GetScoreBoard(GameManager.FacebookID,PlayerData.LoadHighScore());

				}
					
				// Auto play takes this branch without a click, every frame it is set.
				if(GUI.Button(playRect,"PLAY",GameManager.Skin.button) || GameManager.IsAutoPlay)
				{
					GameManager.CurrentBoostPack = GameManager.BoostPack[0];
					SoundManager.StopAllLoopingClips(2);
					GameManager.LoadScene(2);
				}
				
				
				
				if(GUI.Button(difficultySwitchRect, Common.difficultyName[GameManager.DifficultLevel].ToUpper(), switchButtonStyle))
				{
					// Cycling wraps to 1, not 0. For example, with level 2 unlocked, clicking at 2
					// gives 3, which shows the unlock hint for index 2 and resets to 1. No hint
					// appears once the last difficulty is unlocked.
					GameManager.DifficultLevel ++;
					if(GameManager.DifficultLevel > GameManager.UnlockedDifficultLevel)						
					{
						if(GameManager.UnlockedDifficultLevel != Common.difficultyName.Length-1)
						{
							GameManager.ShowDialog("Reach " + Common.scoreToUnlock[GameManager.UnlockedDifficultLevel] + " score at " + Common.difficultyName[GameManager.UnlockedDifficultLevel].ToUpper() + " to unlock new difficulty",3,DialogPosEnum.CENTER);
						}
						GameManager.DifficultLevel = 1;							
								
					}										
				}

				
				if(GameManager.AllChipsInfoList.Count > 0 && GUI.Button(chipRect,"CHIPS",GameManager.Skin.button))
				{
					SoundManager.StopAllLoopingClips(2);
					GameManager.LoadScene(3);
				}
				
				GUI.EndGroup();
				
				// The button stays visible in mine data mode even without loot, so DONE can always
				// be reached unless a chip is being analyzed.
				if(GameManager.UnrefinedLoot.HasLoot() || currentCameraMode == CameraMode.MineData)
				{
					if(currentCameraMode == CameraMode.Normal && GUI.Button(mineDataButtonRect,"MINES DATA",GameManager.Skin.button))
					{
						ChangeToMineDataMode();
					}
						
					if(currentCameraMode == CameraMode.MineData && !MineDataMonitorGUI.IsAnalyzingChip() &&  GUI.Button(mineDataButtonRect, "DONE",GameManager.Skin.button))
					{						
						ChangeToNormalMode();
					}						
				}
			}
		
			if(isShowingRanking)
			{	
				DrawRankingTable();
			}
			else if(reloadingRankingAllowCountdown > 0)
			{
				isShowingRanking = true;
			}
			
		}
	}
	
	/// <summary>
	/// Waits 1 second, then pulses the mine data button three times. Each pulse steps the size
	/// index 1,2,0,1,2,0 at 0.1s intervals, ending on the original size, then pauses 0.4s. Other
	/// index values do nothing.
	/// </summary>
	IEnumerator PumpRect(int pumpRectIndex)
	{
		yield return new WaitForSeconds(1);
		switch (pumpRectIndex)
		{
			case 1:
				Rect oriRect = mineDataButtonRect;
				int size = 0;
				// Grows by 10% and 20% while shifting by half the growth, so the button stays
				// centred.
				Rect mediumRect = new Rect(oriRect.x - oriRect.width*0.05f,oriRect.y - oriRect.height*0.05f,oriRect.width*1.1f,oriRect.height*1.1f);
				Rect largeRect = new Rect(oriRect.x - oriRect.width*0.1f,oriRect.y - oriRect.height*0.1f,oriRect.width*1.2f,oriRect.height*1.2f);
				Rect[] allSizeRect = new Rect[3];
				allSizeRect[0] = oriRect;
				allSizeRect[1] = mediumRect;
				allSizeRect[2] = largeRect;
				for(int pumpTime = 0; pumpTime < 3; pumpTime ++)
				{
					for(int changeSizeTime = 1; changeSizeTime <= 6; changeSizeTime++)
					{
						size ++;
						if(size > 2)
							size = 0;
						mineDataButtonRect = allSizeRect[size];
						yield return new WaitForSeconds(0.1f);
					}
					yield return new WaitForSeconds(0.4f);
				}
				break;
		}
	}
	
	enum CameraMode
	{
		Normal,
		MineData,
	}
	
	CameraMode currentCameraMode;
	public Vector3 mineDataCameraPos;
	public Vector3 mineDataCameraRot;
	
	void ChangeToMineDataMode()
	{
		currentCameraMode = CameraMode.MineData;
		// The running tween on the camera is stopped first so it does not fight the 1-second move
		// and rotate.
		iTween.Stop(Camera.main.gameObject);						
		iTween.MoveTo(Camera.main.gameObject, mineDataCameraPos, 1);
		iTween.RotateTo(Camera.main.gameObject, mineDataCameraRot, 1);
		// The tutorial step shows only if no tutorial is open and this step hasn't been shown
		// before.
		if(!TutorialManager.IsShowingTutorial && !TutorialManager.HasStepBeenShown(TutorialStep.AnalyzeChip))
			TutorialManager.ShowTutorial(TutorialStep.AnalyzeChip);
	}
	
	void ChangeToNormalMode()
	{
		currentCameraMode = CameraMode.Normal;
		iTween.Stop(Camera.main.gameObject);	
		// Restarts the stored looping path on this object.
		iTween.MoveTo(gameObject,movePath);
	}
	#region ranking
	RankingUserDetail[] topUsersDetails;
	RankingUserDetail[] competitorsDetails;
	void DrawRankingTable()
	{
		// The right column shows competitors when a user name is known; otherwise it repeats the
		// top players.
		DrawRanking(topUsersDetails,Screen.width*0.1f,"Top Players");
		if(!string.IsNullOrEmpty(GameManager.UserName))
		{
			DrawRanking(competitorsDetails,Screen.width*0.5f,"Current Rank");
		}
		else
		{
			DrawRanking(topUsersDetails,Screen.width*0.5f,"Top Players");
		}
		
		if(GUI.Button(new Rect(Screen.width*0.4f,Screen.height*0.92f,
		                       Screen.height*0.08f*128/32,
		                       Screen.height*0.08f),"CLOSE",GameManager.Skin.button))
		{
			isShowingRanking = false;
			reloadingRankingAllowCountdown = 0;
		}
	}
	void DrawRanking(RankingUserDetail[] rankingUserDetails, float rectX, string header)
	{		
		GUI.Box(new Rect(rectX,Screen.height*0.1f,Screen.width*0.4f,Screen.height*0.8f),header, GameManager.Skin.window);	
		GUILayout.BeginArea(new Rect(rectX+10,Screen.height*0.25f,Screen.width*0.4f-10,Screen.height*0.6f));
		GUILayout.BeginVertical();
		// The flexible space before the rows pushes them to the bottom of the area.
		GUILayout.FlexibleSpace();
		for (int i = 0; i < rankingUserDetails.Length; i++) 
		{
			GUILayout.BeginHorizontal();
			Color oldColor = GUI.color;
			// Rows matching the player's current rank are tinted yellow, and the previous colour
			// is restored after each row.
			if(GameManager.CurrentRank == rankingUserDetails[i].rank)
			{
				GUI.color = Color.yellow;
			}
			GUILayout.Label("#"+rankingUserDetails[i].rank.ToString(),GameManager.Skin.label, GUILayout.MinWidth(Screen.width*0.1f),GUILayout.MaxWidth(Screen.width*0.1f));
			GUILayout.Label(rankingUserDetails[i].displayName, GameManager.Skin.label, GUILayout.MinWidth(Screen.width*0.2f), GUILayout.MaxWidth(Screen.width*0.2f));
			GUILayout.Label(rankingUserDetails[i].score.ToString(),GameManager.Skin.label,GUILayout.MinWidth(Screen.width*0.1f),GUILayout.MaxWidth(Screen.width*0.1f));
			GUI.color = oldColor;
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	void OnRankingTableReceived (bool isSuccess, string rawString)
	{
		isLoading = false;
		// The countdown of 5 makes OnGUI open the table; on failure it is reset to 0, so nothing
		// opens.
		reloadingRankingAllowCountdown = 5;
		if(isSuccess)
		{
			Ranking.OnRankingTableReceived(rawString,out topUsersDetails, out competitorsDetails);
		}
		else
		{
			GameManager.ShowDialog("Can't get score board",3,DialogPosEnum.CENTER);
			reloadingRankingAllowCountdown = 0;
		}
	}
	
	void OnGetScoreFromServer(bool isSuccess, string rawString)
	{
		if(isSuccess)
		{
			int score = 0;
			if(int.TryParse(rawString,out score))
			{
				// Only a higher server score replaces and saves the local one.
				if(highScore < score)
				{
					highScore = score;
					PlayerData.SaveHighScore(score);
				}
			}
			else
			{
				Debug.LogError("Can't parse score " + rawString);
			}
		}
		else
		{
			GameManager.ShowDialog("Can't get score from server",3,DialogPosEnum.CENTER);
		}
	}
	#endregion
}
