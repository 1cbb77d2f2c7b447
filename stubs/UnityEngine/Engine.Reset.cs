// Stand-in for the Unity engine: clears the subsystems' static state when the engine is reset (tests).
namespace UnityEngine
{
	public static partial class Engine
	{
		static partial void GuiReset();
		static partial void InputReset();
		static partial void PhysicsReset();

		static partial void ResetSubsystems()
		{
			GuiReset();
			InputReset();
			PhysicsReset();
		}
	}
}
