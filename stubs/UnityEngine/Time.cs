// Stand-in for the Unity engine: Time, advanced by the player loop one fixed step a frame.
namespace UnityEngine
{
	public sealed class Time
	{
		static float scale = 1f;
		internal static float levelLoadTime;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; } = 0.02f;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float frameTime)
		{
			frameCount++;
			unscaledDeltaTime = frameTime;
			deltaTime = frameTime * scale;
			time += deltaTime;
			// Unity reads the real clock for this, but here it grows only by the frame times
			// passed in.
			realtimeSinceStartup += frameTime;
		}

		internal static void Reset()
		{
			scale = 1f;
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
		}
	}
}
