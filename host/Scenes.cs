// The engine's part of the game: what the Unity editor held in the scenes and prefabs (objects, components and
// the inspector values the scripts read). Art is blank.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			// Script execution order (Unity's project settings): the game state first.
			Engine.SetExecutionOrder(typeof(GameManager), -100);
			Engine.RegisterScene(0, BuildSplash);
			Engine.RegisterScene(1, BuildMenu);
			Engine.RegisterScene(2, BuildBattle);
			Engine.RegisterScene(3, BuildChipBoard);
			RegisterPrefabs();
			RegisterBattlePrefabs();
			RegisterChipBoardPrefabs();
		}

		static void RegisterPrefabs()
		{
			Engine.CreatePrefab("Prefabs/AudioSource", root => root.AddComponent<AudioSource>().loop = true);
			Engine.CreatePrefab("Prefabs/AudioSourceOneShot", root => root.AddComponent<AudioSource>());
		}

		// ---- scene 0: splash, with the objects kept for the whole run ----

		static void BuildSplash()
		{
			GameObject game = new GameObject("GameManager");
			GameManager manager = game.AddComponent<GameManager>();
			manager.skin = MenuSkin();
			manager.characterAvatarAtlas = new Texture2D(256, 256) { name = "CharacterAvatarAtlas" };
			// Kept with the GameManager across scene loads.
			Child("SoundManager", game.transform, Vector3.zero).AddComponent<SoundManager>();
			Child("PHPHandler", game.transform, Vector3.zero).AddComponent<PHPHandler>();
			new GameObject("TouchScreen").AddComponent<TouchScreen>();
		}

		static GUISkin MenuSkin()
		{
			var skin = new GUISkin { name = "MenuSkin" };
			var styles = new List<GUIStyle>();
			foreach (string name in new[] { "switch_button", "facebook_button", "no_bg_button", "cooldown", "popup", "popup5x1",
				"TutorialLabel", "lef_label_alt", "unitscene_tab_active", "unitscene_tab_inactive", "unitscene_arrow_style",
				"unitscene_rotate_style", "frame_5x1", "gray_box" })
			{
				styles.Add(new GUIStyle(name.Contains("button") ? skin.button : skin.label) { name = name });
			}
			skin.customStyles = styles.ToArray();
			return skin;
		}

		// ---- scene 1: menu and the Mine Data monitor ----

		static void BuildMenu()
		{
			GameObject lookAt = new GameObject("MenuLookAt");
			GameObject path = new GameObject("StartMenuPath");
			iTweenPath menuPath = path.AddComponent<iTweenPath>();
			menuPath.pathName = "startmenu";
			menuPath.nodes = new List<Vector3> { new Vector3(12, 6, -12), new Vector3(-12, 6, -12), new Vector3(-12, 6, 12), new Vector3(12, 6, 12), new Vector3(12, 6, -12) };

			GameObject mainCamera = new GameObject("Main Camera");
			mainCamera.tag = "MainCamera";
			mainCamera.transform.position = menuPath.nodes[0];
			mainCamera.AddComponent<Camera>();
			StartMenu menu = mainCamera.AddComponent<StartMenu>();
			menu.itweenLookAt = lookAt.transform;
			menu.mineDataCameraPos = new Vector3(0, 1.5f, -2.5f);
			menu.mineDataCameraRot = Vector3.zero;

			// The monitor's screen shows what the monitor camera sees of the monitor world (x = 100).
			GameObject screen = new GameObject("MonitorScreen");
			screen.tag = "MineDataMonitor";
			screen.transform.position = new Vector3(0, 1.5f, 0);
			screen.transform.localScale = new Vector3(3.2f, 1.8f, 1);
			screen.AddComponent<MeshCollider>();
			GameObject monitorCamera = new GameObject("MonitorCamera");
			monitorCamera.tag = "MineDataMonitor";
			monitorCamera.transform.position = new Vector3(100, 0, -5);
			monitorCamera.AddComponent<Camera>().aspect = 3.2f / 1.8f;

			GameObject monitor = new GameObject("MineDataMonitor");
			monitor.transform.position = new Vector3(100, 0, 0);
			MineDataMonitorGUI gui = monitor.AddComponent<MineDataMonitorGUI>();
			Transform m = monitor.transform;

			// The monitor is only reached with loot; MineDataMonitorGUI switches the list and the no-loot text when it runs out.
			gui.listUnrefinedChipScreenObj = Child("ChipListScreen", m, Vector3.zero);
			Transform list = gui.listUnrefinedChipScreenObj.transform;
			gui.unrefinedChips = new GameObject[4];
			string[] tiers = { null, "Common", "Rare", "Legend" };
			string[] clicks = { null, "ClickNormalChip", "ClickRareChip", "ClickLegendChip" };
			for (int i = 1; i < 4; i++)
			{
				gui.unrefinedChips[i] = Button(tiers[i] + "ChipCard", list, new Vector3(0, 0.5f, 0), new Vector3(2, 3, 0.1f), m, clicks[i]);
				gui.unrefinedChips[i].AddComponent<TextMesh>().text = tiers[i] + " chip card";
				gui.unrefinedChips[i].SetActive(false);
			}
			Button("NextChipButton", list, new Vector3(3.5f, 0.5f, 0), Vector3.one, m, "ClickNext");
			gui.quantityLabelTransform = Text("QuantityLabel", list, new Vector3(0, -1.8f, 0), "").transform;

			gui.analyzeScreenObj = Text("AnalyzingScreen", m, Vector3.zero, "Analyzing...");
			gui.analyzeScreenObj.SetActive(false);
			gui.functionScreenObj = Child("FunctionScreen", m, Vector3.zero);
			Button("DoneAnalyzeButton", gui.functionScreenObj.transform, new Vector3(3.5f, -1.8f, 0), Vector3.one, m, "ClickDoneAnalyze");
			gui.emptyScreenObj = Child("EmptyScreen", m, Vector3.zero);
			gui.noLootTextObj = Text("NoLootText", m, Vector3.zero, "No chip card to analyze");
			gui.noLootTextObj.SetActive(false);

			gui.analyzedChipScreenObj = Child("AnalyzedChipScreen", m, Vector3.zero);
			GameObject card = Button("AnalyzedChipCard", gui.analyzedChipScreenObj.transform, new Vector3(0, 0.5f, 0), new Vector3(2, 3, 0.1f), m, "ClickAnalyzedChip");
			gui.analyzedChipScreenObj.SetActive(false);
			AnalyzedChip chip = card.AddComponent<AnalyzedChip>();
			chip.chipName = Text("ChipName", card.transform, new Vector3(0, 1.2f, 0), "").GetComponent<TextMesh>();
			chip.chipDescriptions = Text("ChipDescription", card.transform, new Vector3(0, -0.8f, 0), "").GetComponent<TextMesh>();
			chip.starObjs = new GameObject[3];
			for (int i = 0; i < 3; i++) chip.starObjs[i] = Text("Star" + (i + 1), card.transform, new Vector3(i * 0.4f - 0.4f, 0.8f, 0), "*");
			chip.chipshape = Child("ChipShape", card.transform, Vector3.zero).AddComponent<MeshRenderer>();
			gui.analyzedChipObj = chip;

			new GameObject("InputManager").AddComponent<InputManager>();
			new GameObject("Gesture").AddComponent<Gesture>();
			new GameObject("TutorialManager").AddComponent<TutorialManager>();
		}

		// ---- building blocks ----

		static GameObject Child(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = localPosition;
			return go;
		}

		static GameObject Text(string name, Transform parent, Vector3 localPosition, string text)
		{
			GameObject go = Child(name, parent, localPosition);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<TextMesh>().text = text;
			return go;
		}

		/// <summary>An object seen through the monitor that sends its function to the receiver when tapped.</summary>
		static GameObject Button(string name, Transform parent, Vector3 localPosition, Vector3 size, Transform receiver, string function)
		{
			GameObject go = Child(name, parent, localPosition);
			go.AddComponent<BoxCollider>().size = size;
			TextureButton button = go.AddComponent<TextureButton>();
			button.receiver = receiver;
			button.functionName = function;
			return go;
		}

		// ---- what the host shows and taps ----

		/// <summary>The text of every active TextMesh: the 3D labels the GUI list does not show.</summary>
		public static IEnumerable<string> WorldTexts()
		{
			foreach (TextMesh mesh in Object.FindObjectsOfType(typeof(TextMesh)))
				if (!string.IsNullOrEmpty(mesh.text)) yield return "Text \"" + mesh.text.Replace("\n", "\\n") + "\" on " + mesh.name;
		}

		/// <summary>
		/// The GUI-space point to tap to hit the named object: straight through the main camera, or, for an object of
		/// the monitor world, through the monitor screen that shows that camera's view.
		/// </summary>
		public static Vector2? ScreenPointOf(string name)
		{
			GameObject target = GameObject.Find(name);
			Camera main = Camera.main;
			if (target == null || main == null) return null;
			Vector3 position = target.collider != null ? target.collider.bounds.center : target.transform.position;
			Vector3 direct = main.WorldToViewportPoint(position);
			if (Visible(direct)) return ToGui(main.ViewportToScreenPoint(direct));
			foreach (Camera camera in Camera.allCameras)
			{
				if (camera == main) continue;
				Vector3 viewport = camera.WorldToViewportPoint(position);
				if (!Visible(viewport)) continue;
				foreach (GameObject screen in GameObject.FindGameObjectsWithTag(camera.tag))
				{
					if (screen.GetComponent<MeshCollider>() == null) continue;
					Vector3 onScreen = screen.transform.TransformPoint(new Vector3(viewport.x - 0.5f, viewport.y - 0.5f, 0));
					Vector3 seen = main.WorldToViewportPoint(onScreen);
					if (Visible(seen)) return ToGui(main.ViewportToScreenPoint(seen));
				}
			}
			return null;
		}

		static bool Visible(Vector3 viewport)
		{
			return viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
		}

		static Vector2 ToGui(Vector3 screenPoint)
		{
			return new Vector2(screenPoint.x, Screen.height - screenPoint.y);
		}
	}
}
