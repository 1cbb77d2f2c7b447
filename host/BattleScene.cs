// Scene 2, the battle, and the prefabs it loads (shared/reference/scenes.md).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void BuildBattle()
		{
		}

		static void RegisterBattlePrefabs()
		{
		}
	}
}
