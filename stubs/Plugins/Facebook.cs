// Stand-in for the Facebook SDK: FB signs in one fixed local user, answers "/me", takes a posted score and keeps feed posts in memory.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Facebook;
using Facebook.MiniJSON;

/// <summary>
/// The SDK facade. Callbacks run at once (synchronously). The local user is always LocalUserId, named
/// LocalUserName.
/// </summary>
public static class FB
{
	/// <summary>One post made with Feed, as it was given.</summary>
	public sealed class FeedPost
	{
		public string Id, ToId, Link, LinkName, LinkCaption, LinkDescription, Picture, MediaSource, ActionName, ActionLink, Reference;
		public Dictionary<string, string[]> Properties;
	}

	public static string LocalUserId { get; } = "10001";
	public static string LocalUserName { get; } = "Local Player";

	/// <summary>The posts made with Feed, oldest first.</summary>
	public static readonly List<FeedPost> Feeds = new List<FeedPost>();

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? LocalUserId : ""; } }
	public static string AccessToken { get { return IsLoggedIn ? "local-access-token-" + LocalUserId : ""; } }

	public static void Init(InitDelegate onInitComplete)
	{
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>Logs the local user in (no dialog) and calls back with the login state as JSON.</summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = true;
		Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } });
	}

	public static void Logout() { IsLoggedIn = false; }

	/// <summary>"/me" (GET) and "/me/scores" (POST, with formData["score"]); anything else is an error.</summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		string path = (query ?? "").Split('?')[0].TrimEnd('/');
		if (!IsLoggedIn) { Fail(callback, "An active access token must be used to query information about the current user."); return; }
		if (path == "/me" && method == HttpMethod.GET)
		{
			Answer(callback, new Dictionary<string, object> { { "id", LocalUserId }, { "name", LocalUserName } });
		}
		else if (path == "/me/scores" && method == HttpMethod.POST)
		{
			if (formData == null || !formData.ContainsKey("score")) { Fail(callback, "(#100) The parameter score is required"); return; }
			Answer(callback, new Dictionary<string, object> { { "success", true } });
		}
		else
		{
			Fail(callback, "Unsupported " + method + " request: " + query);
		}
	}

	/// <summary>Keeps the post in Feeds and calls back with its id.</summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		var post = new FeedPost
		{
			Id = (Feeds.Count + 1).ToString(CultureInfo.InvariantCulture), ToId = toId, Link = link, LinkName = linkName,
			LinkCaption = linkCaption, LinkDescription = linkDescription, Picture = picture, MediaSource = mediaSource,
			ActionName = actionName, ActionLink = actionLink, Reference = reference, Properties = properties
		};
		Feeds.Add(post);
		Answer(callback, new Dictionary<string, object> { { "id", post.Id } });
	}

	static void Answer(FacebookDelegate callback, object json)
	{
		if (callback != null) callback(new FBResult(Json.Serialize(json), null));
	}

	static void Fail(FacebookDelegate callback, string message)
	{
		var error = new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", 100 } };
		if (callback != null) callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "error", error } }), message));
	}
}

/// <summary>The answer of an FB call: its JSON text, and an error message when it failed (else null).</summary>
public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
	/// <summary>JSON to and from plain objects, done by System.Text.Json.</summary>
	public static class Json
	{
		/// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null; null for bad JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>Dictionaries become objects, other collections arrays; numbers, bools and strings as such; anything else as its text.</summary>
		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case decimal m: w.WriteNumberValue(m); break;
				case System.Enum en: w.WriteNumberValue(System.Convert.ToInt64(en, CultureInfo.InvariantCulture)); break;
				case System.IConvertible n when n.GetTypeCode() >= System.TypeCode.SByte && n.GetTypeCode() <= System.TypeCode.UInt64:
					w.WriteNumberValue(System.Convert.ToDecimal(n, CultureInfo.InvariantCulture)); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in dict)
					{
						w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
						Write(w, entry.Value);
					}
					w.WriteEndObject();
					break;
				case IEnumerable items:
					w.WriteStartArray();
					foreach (object item in items) Write(w, item);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture)); break;
			}
		}
	}
}
