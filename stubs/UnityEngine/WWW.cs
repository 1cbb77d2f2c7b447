// Stand-in for the Unity engine: WWW and WWWForm. A real HTTP request with System.Net.Http.HttpClient (one shared
// client with default handler settings, so the standard http_proxy / https_proxy / no_proxy settings apply),
// run asynchronously; a coroutine that yields the WWW resumes once it is done.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		internal IEnumerable<KeyValuePair<string, string>> Fields { get { return fields; } }
	}

	public sealed class WWW : IWaitable, System.IDisposable
	{
		sealed class Result
		{
			public string error;
			public byte[] body = new byte[0];
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
		static readonly List<WWW> pending = new List<WWW>();

		readonly Task<Result> task;

		/// <summary>POST of the form's fields as application/x-www-form-urlencoded.</summary>
		public WWW(string url, WWWForm form) : this(url, HttpMethod.Post, new FormUrlEncodedContent(form == null ? new List<KeyValuePair<string, string>>() : form.Fields)) { }

		WWW(string url, HttpMethod method, HttpContent content)
		{
			this.url = url;
			task = Send(url, method, content);
			lock (pending) { pending.RemoveAll(w => w.task.IsCompleted); pending.Add(this); }
		}

		static async Task<Result> Send(string url, HttpMethod method, HttpContent content)
		{
			var result = new Result();
			try
			{
				using (var request = new HttpRequestMessage(method, url) { Content = content })
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					result.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (var h in response.Headers) result.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) result.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode)
						result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (System.Exception e)
			{
				System.Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				result.error = e is TaskCanceledException ? "Request timeout" : inner.Message;
			}
			return result;
		}

		public string url { get; private set; }
		bool IWaitable.IsDone { get { return task.IsCompleted; } }
		Result Done { get { return task.IsCompleted ? task.Result : null; } }
		/// <summary>Null on success; otherwise the HTTP status line ("404 Not Found") or the failure's message.</summary>
		public string error { get { Result r = Done; return r == null ? null : r.error; } }
		/// <summary>The response body as UTF-8 text ("" until done).</summary>
		public string text { get { Result r = Done; return r == null ? "" : Encoding.UTF8.GetString(r.body); } }
		public void Dispose() { }

		/// <summary>Blocks until every request in flight is done or the timeout passes; true when all are done.</summary>
		internal static bool WaitForPending(float timeoutSeconds)
		{
			Task[] tasks;
			lock (pending)
			{
				pending.RemoveAll(w => w.task.IsCompleted);
				tasks = pending.ConvertAll(w => (Task)w.task).ToArray();
			}
			if (tasks.Length == 0) return true;
			return Task.WaitAll(tasks, System.TimeSpan.FromSeconds(System.Math.Max(0f, timeoutSeconds)));
		}
		internal static int PendingCount
		{
			get { lock (pending) { pending.RemoveAll(w => w.task.IsCompleted); return pending.Count; } }
		}
	}
}
