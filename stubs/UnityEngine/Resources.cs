// Stand-in for the Unity engine: Resources.Load. A text file under Resources/ is a TextAsset, a prefab path answers
// the prefab the host registered, and any other path (art, sound) answers a blank placeholder of the asked kind.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		/// <summary>The folder the text assets are read from.</summary>
		public static string Root = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".cfg", "" };

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, System.Type type)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string key = path + "|" + (type == null ? "" : type.Name);
			if (loaded.TryGetValue(key, out Object cached)) return cached;
			Object result = LoadText(path);
			if (result == null)
			{
				if (type == typeof(GameObject) || (type == null && path.StartsWith("Prefabs/")))
				{
					Debug.LogError("Resources.Load: no prefab at " + path);
					return null;
				}
				System.Type kind = type ?? (path.StartsWith("Sounds/") ? typeof(AudioClip) : path.StartsWith("Materials/") ? typeof(Material) : typeof(Texture2D));
				if (kind == typeof(Texture) || kind == typeof(Object)) kind = typeof(Texture2D);
				result = kind == typeof(Texture2D) ? new Texture2D(64, 64) : (Object)System.Activator.CreateInstance(kind, true);
			}
			result.name = path.Substring(path.LastIndexOf('/') + 1);
			loaded[key] = result;
			return result;
		}

		static TextAsset LoadText(string path)
		{
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file));
			}
			return null;
		}

		internal static void Clear() { prefabs.Clear(); loaded.Clear(); }
	}
}
