// Scene 2, the battle, and the prefabs it loads.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// The 31 x 31 grid: cell (x, y) lies at world (1 - x, 0, y - 1) (Map's first cell is at the origin).
		static Vector3 Cell(float x, float y)
		{
			// Cell x runs toward -x in the world and cell y toward +z, each shifted by one so that
			// cell (1, 1) lands on the origin. The centre cell (16, 16) therefore lands on (-15,
			// 0, 15), which the ground and camera below are placed around. The arguments are
			// floats, so a fractional cell gives a point between cells.
			return new Vector3(1 - x, 0, y - 1);
		}

		// The rooms, as cell rectangles (min x, min y, max x, max y), and their doors (cells on the room's edge).
		static readonly int[][] rooms = {
			new[] { 3, 3, 9, 9 },
			new[] { 22, 3, 28, 9 },
			new[] { 12, 22, 18, 28 },
		};
		/// <summary>
		/// Read in parallel with rooms: roomDoors[i] lists the doors of rooms[i], so both arrays
		/// must keep the same length and order. Each door must lie on its room's edge, because Room
		/// steps it one cell outward to find its wall gap. A door inside the room is not stepped,
		/// so its gap falls on no ring cell and the wall stays closed.
		/// </summary>
		static readonly Vector2[][] roomDoors = {
			new[] { new Vector2(9, 6), new Vector2(6, 9) },
			new[] { new Vector2(22, 6), new Vector2(25, 9) },
			new[] { new Vector2(15, 22), new Vector2(12, 25), new Vector2(18, 25) },
		};

		/// <summary>
		/// Builds scene 2, registered in Register. The execution order and the obstacle prefabs are
		/// set up first, before any object of the scene exists. Every texture handed to a script is
		/// an empty one made by Blank.
		/// </summary>
		static void BuildBattle()
		{
			// UnitDatabase.Start fills the unit infos that GamePresentation.Start reads.
			Engine.SetExecutionOrder(typeof(UnitDatabase), -10);
			// Needs GameManager, which scene 0 creates, to have filled its obstacle table already.
			// Each load of this scene registers the obstacle prefabs again.
			RegisterObstaclePrefabs();

			new GameObject("GameModel").AddComponent<GameModel>();

			GamePresentation presentation = new GameObject("GamePresentation").AddComponent<GamePresentation>();
			presentation.ingameSkin = IngameSkin();
			presentation.techDescriptionFile = Resources.Load("TechDescription") as TextAsset;
			presentation.expLabelText = Blank("ExpLabel", 128, 32);
			presentation.expBarText = Blank("ExpBar", 512, 32);
			presentation.expInnerLeftText = Blank("ExpInnerLeft", 8, 16);
			presentation.expInnerMiddleText = Blank("ExpInnerMiddle", 8, 16);
			presentation.expInnerRightText = Blank("ExpInnerRight", 8, 16);
			presentation.techIcons = new Texture[10];
			// Ten icons, TechIcon0 to TechIcon9, all 128 x 128, at indices 0..9.
			for (int i = 0; i < presentation.techIcons.Length; i++) presentation.techIcons[i] = Blank("TechIcon" + i, 128, 128);
			presentation.learnedMarkTex = Blank("LearnedMark", 64, 64);
			presentation.researchBGText = Blank("ResearchBG", 1024, 768);
			presentation.researchInnerText = Blank("ResearchInner", 512, 128);
			presentation.researchNextArrowTex = Blank("ResearchNextArrow", 64, 64);
			presentation.simpleInfoBGText = Blank("SimpleInfoBG", 256, 128);
			presentation.scoreLabelText = Blank("ScoreLabel", 256, 64);
			presentation.researchNoticeText = Blank("ResearchNotice", 128, 128);
			presentation.pauseTex = Blank("Pause", 64, 64);
			presentation.cameraButtonTex = Blank("CameraButton", 64, 64);
			// Indices 0, 1 and 2 hold the normal, rare and legend images, in that order.
			presentation.lootImages = new Texture[] { Blank("LootNormal", 256, 256), Blank("LootRare", 256, 256), Blank("LootLegend", 256, 256) };

			UnitDatabase database = new GameObject("UnitDatabase").AddComponent<UnitDatabase>();
			// Sixteen slots so both arrays can be indexed by unit number 1..15 directly; slot 0
			// stays null in both.
			database.unitDatas = new TextAsset[16];
			database.unitDescriptionsData = new TextAsset[16];
			for (int n = 1; n <= 15; n++)
			{
				// Resources.Load gives null for a missing asset, and the as cast gives null for a
				// wrong type, so a unit without a file leaves a null entry.
				database.unitDatas[n] = Resources.Load("UnitData/" + n) as TextAsset;
				database.unitDescriptionsData[n] = Resources.Load("UnitDescriptions/" + n) as TextAsset;
			}

			GameObject mapObj = new GameObject("Map");
			Map map = mapObj.AddComponent<Map>();
			map.obstacleParent = Child("Obstacles", mapObj.transform, Vector3.zero);
			map.roomObj = new GameObject[rooms.Length];
			// One inactive object per entry of rooms, in the same order, so map.roomObj[i] is
			// built from rooms[i].
			for (int i = 0; i < rooms.Length; i++) map.roomObj[i] = Room(i, mapObj.transform);

			new GameObject("AStar").AddComponent<AStar>();
			new GameObject("EnemySpawnManager").AddComponent<EnemySpawnManager>();

			// The ground the ailment effects stand on: layer 8, top at y = 0, under the whole grid.
			GameObject ground = new GameObject("Ground");
			ground.layer = 8;
			// The box is 1 unit tall and centred half a unit below the centre cell, so its top
			// face lies at y = 0.
			ground.transform.position = Cell(16, 16) + 0.5f * Vector3.down;
			// It is 33 wide and deep around world (-15, 0, 15), so x spans 1.5 to -31.5. That is
			// one and a half units past cell 1 (x = 0) and cell 31 (x = -30); z extends the same
			// way.
			ground.AddComponent<BoxCollider>().size = new Vector3(33, 1, 33);

			GameObject mainCamera = new GameObject("Main Camera");
			mainCamera.tag = "MainCamera";
			// The camera starts 2 units along +x, 9 up and 4 back (-z) from the centre cell,
			// turned to face it.
			mainCamera.transform.position = Cell(16, 16) + new Vector3(2, 9, -4);
			mainCamera.transform.LookAt(Cell(16, 16));
			mainCamera.AddComponent<Camera>();
			SmoothFollowNonRotation follow = mainCamera.AddComponent<SmoothFollowNonRotation>();
			// The follow settings repeat the numbers of the start offset (4 back, 2 across, 9 up).
			// The component starts disabled and is handed to CameraControl through its sfnr field.
			follow.distance = 4;
			follow.xDistance = 2;
			follow._height = 9;
			follow.enabled = false;
			mainCamera.AddComponent<CameraControl>().sfnr = follow;

			new GameObject("CursorHandler").AddComponent<CursorHandler>();
			new GameObject("InputManager").AddComponent<InputManager>();
			new GameObject("Gesture").AddComponent<Gesture>();
			new GameObject("PopUpManager").AddComponent<PopUpManager>();
			new GameObject("TutorialManager").AddComponent<TutorialManager>();

			AnimatedAtlasManager atlases = new GameObject("AnimatedAtlasManager").AddComponent<AnimatedAtlasManager>();
			// The four preload arrays are read position by position, so an atlas and its width,
			// height and count must share an index. In every entry count x width x height equals
			// the texture's area: 8 x 64 x 64 = 512 x 64, 8 x 128 x 128 = 1024 x 128, 8 x 512 x 32
			// = 512 x 256 and 8 x 256 x 128 = 1024 x 256.
			atlases.preloadAtlases = new Texture[] { Blank("SkillHighlight", 512, 64), Blank("ScoreRoundAnimation", 1024, 128), Blank("ScoreUnderline", 512, 256), Blank("HighScoreReachedEffect", 1024, 256) };
			atlases.preloadAtlasesWidth = new[] { 64, 128, 512, 256 };
			atlases.preloadAtlasesHeight = new[] { 64, 128, 32, 128 };
			atlases.preloadAtlasesCount = new[] { 8, 8, 8, 8 };
		}

		static Texture2D Blank(string name, int width, int height)
		{
			// Makes a texture of the given size, with its name as the only other thing set.
			return new Texture2D(width, height) { name = name };
		}

		static GUISkin IngameSkin()
		{
			// Six custom styles, each a copy of the skin's label style under its own name, kept in
			// the order of the list.
			var skin = new GUISkin { name = "IngameSkin" };
			var styles = new List<GUIStyle>();
			foreach (string name in new[] { "Label_With_BG1", "Middle_Center", "Line", "Middle_Left", "HighScore", "Score" })
				styles.Add(new GUIStyle(skin.label) { name = name });
			skin.customStyles = styles.ToArray();
			return skin;
		}

		/// <summary>A room root (inactive until the map picks it): its corners, doors and a wall around it with a gap at each door.</summary>
		static GameObject Room(int index, Transform parent)
		{
			// r holds min x, min y, max x and max y in cells, as laid out in rooms.
			int[] r = rooms[index];
			GameObject root = Child("Room" + index, parent, Vector3.zero);
			Room room = root.AddComponent<Room>();
			// The corner markers sit at the first and last cells of the room. For room 0 these are
			// Cell(3, 3) = (-2, 0, 2) and Cell(9, 9) = (-8, 0, 8).
			room.minPoint = Child("MinPoint", root.transform, Cell(r[0], r[1])).transform;
			room.maxPoint = Child("MaxPoint", root.transform, Cell(r[2], r[3])).transform;
			room.doorPoints = new Transform[roomDoors[index].Length];
			// Collects the ring cells that are left open for doors.
			var gaps = new HashSet<Vector2>();
			for (int i = 0; i < room.doorPoints.Length; i++)
			{
				Vector2 door = roomDoors[index][i];
				room.doorPoints[i] = Child("Door" + i, root.transform, Cell(door.x, door.y)).transform;
				// Steps the door one cell out of the room: -1 or +1 on x when it lies on the min
				// or max x edge, and the same on y. Room 0's door (9, 6) lies on max x = 9, so its
				// gap is (10, 6); door (6, 9) gives (6, 10). A door on a corner would step out
				// diagonally.
				gaps.Add(door + new Vector2(door.x == r[0] ? -1 : door.x == r[2] ? 1 : 0, door.y == r[1] ? -1 : door.y == r[3] ? 1 : 0));
			}
			GameObject walls = Child("Walls", root.transform, Vector3.zero);
			walls.AddComponent<ObstacleModel>();
			// Walks the room grown by one cell on every side, and only its outer ring gets walls.
			// Room 0 spans 2..10 on both axes: 81 cells minus the 49 inside leaves 32 ring cells,
			// and its two gaps leave 30 walls.
			for (int x = r[0] - 1; x <= r[2] + 1; x++)
			{
				for (int y = r[1] - 1; y <= r[3] + 1; y++)
				{
					bool edge = x == r[0] - 1 || x == r[2] + 1 || y == r[1] - 1 || y == r[3] + 1;
					if (!edge || gaps.Contains(new Vector2(x, y))) continue;
					BoxCollider wall = Child("Wall" + x + "x" + y, walls.transform, Cell(x, y)).AddComponent<BoxCollider>();
					// A 1 x 2 x 1 box centred one unit up stands on its cell from y = 0 to y = 2.
					wall.center = Vector3.up;
					wall.size = new Vector3(1, 2, 1);
				}
			}
			root.SetActive(false);
			return root;
		}

		// ---- prefabs ----

		// Per unit: its config header and the clips its code plays besides idle, move, attack and the hit clips.
		static readonly string[] unitHeaders = { "", "Dualklaw", "CableNex", "Wingenal", "Jammick", "WP00", "WhiteKnight", "AntiBot",
			"Rollur", "Wrenchy", "Cannoneer", "Gumshot", "FlameTongue", "BlueArrow", "Amstrong", "Angel01" };
		/// <summary>
		/// Keyed by unit number, and a unit absent from this table gets only the common clips.
		/// unitWidgets, like unitHeaders, has 16 entries indexed by unit number. Units 7 and 15,
		/// whose widgets Character fills in, have 1 and 5 widgets.
		/// </summary>
		static readonly Dictionary<int, string[]> unitClips = new Dictionary<int, string[]> {
			{ 1, new[] { "skill1", "skill2", "skill3" } },
			{ 7, new[] { "attack_end" } },
			{ 8, new[] { "rolling_end" } },
			{ 10, new[] { "big_ball", "jump_shot" } },
			{ 15, new[] { "attack01" } },
		};
		// Widgets the unit code reads: how many, and which carry what.
		static readonly int[] unitWidgets = { 0, 5, 0, 0, 2, 0, 0, 1, 0, 0, 1, 0, 0, 0, 0, 5 };

		// Effects whose prefab carries a projectile script (with a trigger collider).
		static readonly Dictionary<string, System.Type> projectiles = new Dictionary<string, System.Type> {
			{ Common.arrowPrefab, typeof(Arrow) },
			{ Common.lightArrowPrefab, typeof(LightArrow) },
			{ Common.wingeralRocketPrefab, typeof(WingeralRocket) },
			{ Common.bigFuckingRocketPrefab, typeof(BigFuckingRocket) },
			{ Common.jammickNormalShootPrefab, typeof(JammickShot) },
			{ Common.cannonBallPrefab, typeof(CannonBall) },
			{ Common.splashBallPrefab, typeof(SplashBullet) },
			{ Common.bigCannonBallPrefab, typeof(BigCannonBall) },
			{ Common.bombardPrefab, typeof(Bombard) },
			{ Common.gumAmmoPrefab, typeof(GumAmmo) },
			{ Common.antiBallPrefab, typeof(AntiBall) },
			{ Common.angelBoltPrefab, typeof(AngelBall) },
		};

		/// <summary>
		/// Called from Register. It registers each prefab by its path, together with a builder that
		/// fills a fresh root.
		/// </summary>
		static void RegisterBattlePrefabs()
		{
			for (int n = 1; n <= 15; n++)
			{
				// A for loop shares one variable across all its iterations, so each builder needs
				// its own copy. If n were captured directly, every builder would see the 16 left
				// after the loop.
				int number = n;
				Engine.CreatePrefab(Common.characterPrefabs[n], root => Character(root, number));
			}
			Engine.CreatePrefab(Common.healthBarPrefabsPath, HealthBarPrefab);
			Engine.CreatePrefab(Common.headStatusPrefabsPath, root =>
			{
				root.AddComponent<MeshRenderer>();
				root.AddComponent<TextMesh>();
				root.AddComponent<HeadStatus>();
			});

			// Every effect path of Common: blank unless its code needs something on it.
			foreach (FieldInfo field in typeof(Common).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				// GetValue(null) reads a static field. Fields that are not strings, such as the
				// tables, give null here and are skipped.
				string path = field.GetValue(null) as string;
				// Only effect paths pass this test, so the health bar, head status and chip cell
				// paths, which are registered explicitly, are not built twice.
				if (path == null || !path.StartsWith("Prefabs/Effects/")) continue;
				// path is declared inside the loop body, so each builder keeps its own path.
				Engine.CreatePrefab(path, root => Effect(root, path));
			}
		}

		/// <summary>The obstacle prefabs of GameManager's tables (filled in its Awake, so registered when the battle is built).</summary>
		static void RegisterObstaclePrefabs()
		{
			// Each key is a prefab path and each value its footprint in cells, x by y.
			foreach (KeyValuePair<string, Vector2> obstacle in GameManager.IndoorObstacleDict)
			{
				// Copied per obstacle so that each builder uses its own footprint.
				Vector2 size = obstacle.Value;
				Engine.CreatePrefab(obstacle.Key, root =>
				{
					root.AddComponent<ObstacleModel>();
					// One collider per cell of the footprint, which grows toward higher cells (-x, +z in the world).
					for (int x = 0; x < size.x; x++)
						for (int y = 0; y < size.y; y++)
						{
							// Block (x, y) sits at (-x, 0, y) from the root, the same direction
							// Cell gives for a higher cell. A 2 x 3 footprint makes six blocks,
							// from (0, 0, 0) to (-1, 0, 2).
							BoxCollider box = Child("Block" + x + "x" + y, root.transform, new Vector3(-x, 0, y)).AddComponent<BoxCollider>();
							// Only the centre is moved, half a unit up; the size stays at the
							// collider's default.
							box.center = 0.5f * Vector3.up;
						}
					Child("Model", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
				});
			}
		}

		/// <summary>
		/// Called only with 1..15. The root carries the unit script, its config and a character
		/// controller, and the Model child carries the animation, the body renderer and the
		/// widgets.
		/// </summary>
		static void Character(GameObject root, int n)
		{
			CharacterObject unit = root.AddComponent<CharacterObject>();
			unit.characterNumber = n;
			// For n = 2 this loads "Characters/CableNex".
			unit.characterConfig = Resources.Load("Characters/" + unitHeaders[n]) as TextAsset;
			CharacterController controller = root.AddComponent<CharacterController>();
			controller.center = Vector3.up;

			GameObject model = Child("Model", root.transform, Vector3.zero);
			unit.modelTransfom = model.transform;
			Animation animation = model.AddComponent<Animation>();
			// idle and move are added with WrapMode.Loop; the attack and hit clips are added
			// without a wrap mode.
			animation.AddClip("idle", 2f, WrapMode.Loop);
			animation.AddClip("move", 1f, WrapMode.Loop);
			animation.AddClip("attack", 0.8f);
			animation.AddClip("get_hit", 0.4f);
			animation.AddClip("takeDamage", 0.4f);
			animation.AddClip("damaged", 1f);
			animation.AddClip("block", 0.4f);
			// The extra clips from unitClips are each one second long; unit 10, for example, gains
			// big_ball and jump_shot.
			if (unitClips.TryGetValue(n, out string[] extra))
				foreach (string clip in extra) animation.AddClip(clip, 1f);
			// idle becomes the animation's default clip.
			animation.clip = animation.GetClip("idle");
			GameObject body = Child("Body", model.transform, Vector3.up);
			body.AddComponent<MeshRenderer>();
			// The body is the only renderer listed for the unit.
			unit.rendererTransforms = new[] { body.transform };

			// Named markers one unit and 1.2 units above the root; no reference to them is stored
			// here.
			Child("hit_point", root.transform, Vector3.up);
			Child("ShieldPos", root.transform, 1.2f * Vector3.up);

			// The count comes from unitWidgets[n]. For a unit with 0 widgets the array is empty,
			// not null.
			unit.widgetTransforms = new Transform[unitWidgets[n]];
			for (int i = 0; i < unit.widgetTransforms.Length; i++)
				unit.widgetTransforms[i] = Child("Widget" + i, model.transform, new Vector3(0, 1, 0.5f)).transform;
			// Unit 7 has exactly one widget, so index 0 exists; it gains a particle system.
			if (n == 7) unit.widgetTransforms[0].gameObject.AddComponent<ParticleSystem>();
			// Unit 15 has five widgets: 0 and 1 get trail renderers, 3 and 4 each get a Gun child
			// with a half-second attack clip, and 2 stays bare. These indices must stay within the
			// count given in unitWidgets.
			if (n == 15)
			{
				unit.widgetTransforms[0].gameObject.AddComponent<SplineTrailRenderer>();
				unit.widgetTransforms[1].gameObject.AddComponent<SplineTrailRenderer>();
				for (int i = 3; i <= 4; i++)
					Child("Gun", unit.widgetTransforms[i], Vector3.zero).AddComponent<Animation>().AddClip("attack", 0.5f);
			}
		}

		static void HealthBarPrefab(GameObject root)
		{
			HealthBar bar = root.AddComponent<HealthBar>();
			Child("HealthBar", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
			Child("ShieldBar", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
			// The level label sits half a unit above the bars and starts empty.
			bar.levelText = Text("LevelText", root.transform, new Vector3(0, 0.5f, 0), "").GetComponent<TextMesh>();
			// Index 0 holds the green texture and index 1 the red one.
			bar.barTex = new Texture[] { Blank("HealthBarGreen", 16, 64), Blank("HealthBarRed", 16, 64) };
			GameObject heat = Child("Heat", root.transform, Vector3.zero);
			heat.AddComponent<MeshRenderer>();
			bar.heatTex = heat.transform;
			// The prefab root's own local position is 2.5 units up.
			root.transform.localPosition = 2.5f * Vector3.up;
		}

		static void Effect(GameObject root, string path)
		{
			// A projectile prefab gets only its script and a trigger sphere; the early return
			// keeps it out of the branches below. A path matched by neither the table nor any
			// branch stays an empty root, such as the highlights or the jump-shot cannon ball.
			if (projectiles.TryGetValue(path, out System.Type script))
			{
				root.AddComponent(script);
				root.AddComponent<SphereCollider>().isTrigger = true;
				return;
			}
			if (path == Common.healthParticlePrefab)
			{
				root.AddComponent<HealthPickUp>();
				// A 1 x 1 x 1 box; unlike the projectiles' sphere, it is not marked as a trigger.
				root.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
			}
			else if (path == Common.researchPaticleFxPrefab || path == Common.lifeStealPrefab)
			{
				// Both paths get the same LifeStealFx script.
				root.AddComponent<LifeStealFx>();
			}
			else if (path == Common.dieReviveEffectPrefab)
			{
				GameObject particles = Child("Particles", root.transform, Vector3.zero);
				particles.AddComponent<ParticleSystem>();
				GameObject box = Child("ReviveBox", root.transform, Vector3.up);
				box.AddComponent<MeshRenderer>();
				// ReviveEffect goes on the particle child, not on the root, and is given the box's
				// transform.
				particles.AddComponent<ReviveEffect>().reviveBox = box.transform;
			}
			else if (path == Common.dieEffectPrefab)
			{
				Child("Debris", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
			}
			else if (path == Common.stunPrefab)
			{
				root.AddComponent<ParticleSystem>();
			}
			else if (path == Common.WaterReplanPrefab)
			{
				Child("Drops", root.transform, Vector3.zero).AddComponent<ParticleSystem>();
				Child("Splash", root.transform, Vector3.zero).AddComponent<ParticleSystem>();
			}
			else if (path == Common.electricRodPrefab)
			{
				Child("Rod", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
			}
		}
	}
}
