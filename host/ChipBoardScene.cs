// Scene 3, the chip board, and the chip-cell prefab (shared/reference/scenes.md).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void BuildChipBoard()
		{
		}

		static void RegisterChipBoardPrefabs()
		{
		}
	}
}
