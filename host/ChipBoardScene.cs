// Scene 3, the chip board, and the chip-cell prefab.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// The board stands upright facing the camera: its root is turned 90 degrees about x (the cells' own turn),
		// so a cell's row steps to the left (-x) and its column steps down (-y), as the board's up/left rules
		// expect. Cell (r, c) is at x = -1.5 (r - 1), y = -1.5 (c - 1), z = 0.
		static readonly Vector3 boardCentre = new Vector3(-3.75f, -3.75f, 0);

		static void BuildChipBoard()
		{
			// The main camera looks along +z; the board sits right of the chip list and above the buttons row.
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = boardCentre + new Vector3(-5.8f, -0.7f, -14);
			camera.AddComponent<Camera>();

			GameObject board = new GameObject("ChipBoard");
			board.transform.rotation = Quaternion.Euler(90, 0, 0);
			ChipBoardManager boardManager = board.AddComponent<ChipBoardManager>();
			boardManager.chipCamera = camera;
			boardManager.highlightCellMat = CellMaterial("HighlightCell", Color.yellow);
			boardManager.cellMat = CellMaterial("Cell", Color.gray);
			boardManager.cellError = CellMaterial("CellError", Color.red);
			boardManager.cellUsedMat = new Material[9];
			for (int i = 0; i < 9; i++)
				boardManager.cellUsedMat[i] = CellMaterial("CellUsed" + i, Color.Lerp(Color.blue, Color.green, i / 8f));
			// Instantiated per bridge between two cells of a chip; the template waits out of the camera's sight.
			boardManager.chipCellBridgeObj = new GameObject("ChipCellBridge");
			boardManager.chipCellBridgeObj.transform.position = new Vector3(0, 0, -100);
			boardManager.chipCellBridgeObj.AddComponent<MeshRenderer>();

			ChipsManager chips = camera.AddComponent<ChipsManager>();
			chips.chipBoard = boardManager;
			chips.starTex = new Texture2D(32, 32) { name = "star" };
			chips.curBoardIndex = 0;
			chips.chipControlButtonParent = new GameObject("ChipControlButtons");
			Transform buttons = chips.chipControlButtonParent.transform;
			ControlButton("UpArrow", buttons, boardCentre + new Vector3(0, 6, 0), camera, "MoveUpChip");
			ControlButton("DownArrow", buttons, boardCentre + new Vector3(0, -6, 0), camera, "MoveDownChip");
			ControlButton("LeftArrow", buttons, boardCentre + new Vector3(-6, 0, 0), camera, "MoveLeftChip");
			ControlButton("RightArrow", buttons, boardCentre + new Vector3(6, 0, 0), camera, "MoveRightChip");
			ControlButton("RotateButton", buttons, boardCentre + new Vector3(6, 6, 0), camera, "RotateChipBoard");
			chips.chipControlButtonParent.SetActive(false);

			new GameObject("TutorialManager").AddComponent<TutorialManager>();
			new GameObject("InputManager").AddComponent<InputManager>();
			new GameObject("Gesture").AddComponent<Gesture>();
		}

		static void RegisterChipBoardPrefabs()
		{
			// ChipsManager.Start loads the saved board into the cells that ChipBoardManager.Start creates.
			Engine.SetExecutionOrder(typeof(ChipBoardManager), -10);
			Engine.CreatePrefab(Common.chipCellPrefab, root =>
			{
				root.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
				ClickChipCell cell = root.AddComponent<ClickChipCell>();
				Child("Box001", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
				cell.innerRenderer = Child("Inner", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
			});
		}

		static Material CellMaterial(string name, Color color)
		{
			return new Material(Shader.Find("Diffuse")) { name = name, color = color };
		}

		/// <summary>A 3D arrow or rotate button that sends its function to the receiver when tapped.</summary>
		static void ControlButton(string name, Transform parent, Vector3 position, GameObject receiver, string function)
		{
			GameObject go = Child(name, parent, position);
			go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
			go.AddComponent<MeshRenderer>();
			ChipControlButton button = go.AddComponent<ChipControlButton>();
			button.receiver = receiver;
			button.functionName = function;
		}
	}
}
