// Stand-in for the Unity engine: Debug, printed to the console.
namespace UnityEngine
{
	public sealed class Debug
	{
		/// <summary>Where the log goes; the host and tests may point it elsewhere.</summary>
		public static System.IO.TextWriter Out = System.Console.Out;

		public static void Log(object message) { Out.WriteLine(message); }
		public static void LogWarning(object message) { Out.WriteLine("WARNING: " + message); }
		public static void LogError(object message) { Out.WriteLine("ERROR: " + message); }
		public static void LogException(System.Exception exception)
		{
			Engine.ExceptionCount++;
			Out.WriteLine("EXCEPTION: " + exception);
		}
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
