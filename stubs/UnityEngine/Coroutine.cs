// Stand-in for the Unity engine: what a coroutine yields (WaitForSeconds, WaitForEndOfFrame, a nested Coroutine).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int steppedFrame;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}
}
