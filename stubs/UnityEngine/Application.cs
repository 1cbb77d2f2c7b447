// Stand-in for the Unity engine: Application, Screen, SystemInfo and the small enums and attributes the scripts use.
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static int loadedLevelValue = -1;
		/// <summary>A desktop player: the scripts handle it with the mouse.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static int loadedLevel { get { return loadedLevelValue; } }
		/// <summary>Unity 4 loads the level at the end of the current frame.</summary>
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
	}

	public sealed class SystemInfo
	{
		/// <summary>A stable id for this machine, in place of the device's own.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName + "/" + System.Environment.UserName));
				return System.Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		public System.Type m_Type0;
		public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
