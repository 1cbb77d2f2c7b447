// Stands in for the game's score server `user.php` (src/PHPHandler.cs posts to it): a small HTTP/1.1 server
// on 127.0.0.1 that answers any path ending in user.php, also as a proxy request (absolute URL in the request
// line), so the game reaches it with http_proxy=http://127.0.0.1:PORT. HttpListener is not used: with a
// 127.0.0.1 prefix it answers 404 to a request whose absolute URL names another host.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

static class Program
{
	static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
		{
			Console.Error.WriteLine("usage: ScoreServer PORT [SCORES.json]");
			return 2;
		}
		ScoreBoard board = new ScoreBoard(args.Length > 1 ? args[1] : null);
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("score server on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			ThreadPool.QueueUserWorkItem(_ => Serve(client, board));
		}
	}

	// One request per connection: the reply says Connection: close.
	static void Serve(TcpClient client, ScoreBoard board)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				stream.ReadTimeout = 10000;
				string head = ReadHead(stream);
				if (head == null)
					return;
				string[] lines = head.Split("\r\n");
				string[] requestLine = lines[0].Split(' ');
				if (requestLine.Length != 3)
				{
					Reply(stream, 400, "Bad Request", "bad request");
					return;
				}
				int length = 0;
				for (int i = 1; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(':');
					if (colon <= 0)
						continue;
					string name = lines[i].Substring(0, colon).Trim();
					string value = lines[i].Substring(colon + 1).Trim();
					if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
						int.TryParse(value, out length);
					else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
				}
				byte[] body = ReadBody(stream, length);

				string target = requestLine[1], path = target, query = "";
				Uri absolute;
				if (Uri.TryCreate(target, UriKind.Absolute, out absolute) && (absolute.Scheme == "http" || absolute.Scheme == "https"))
				{
					path = absolute.AbsolutePath;
					query = absolute.Query.TrimStart('?');
				}
				else if (target.IndexOf('?') >= 0)
				{
					path = target.Substring(0, target.IndexOf('?'));
					query = target.Substring(target.IndexOf('?') + 1);
				}
				if (!path.EndsWith("user.php"))
				{
					Console.WriteLine(requestLine[0] + " " + target + " -> 404");
					Reply(stream, 404, "Not Found", "not found");
					return;
				}

				NameValueCollection form = HttpUtility.ParseQueryString(query);
				form.Add(HttpUtility.ParseQueryString(Encoding.ASCII.GetString(body)));
				string answer = board.Answer(form);
				Console.WriteLine("action=" + form["action"] + " userid=" + form["userid"] + " -> " +
					(answer.Length > 100 ? answer.Substring(0, 100) + "..." : answer));
				Reply(stream, 200, "OK", answer);
			}
			catch (Exception e) when (e is IOException || e is SocketException)
			{
				Console.WriteLine("connection dropped: " + e.Message);
			}
		}
	}

	// The request line and headers up to the blank line, or null when the peer closed first.
	static string ReadHead(Stream stream)
	{
		MemoryStream head = new MemoryStream();
		while (head.Length < 65536)
		{
			int b = stream.ReadByte();
			if (b < 0)
				return null;
			head.WriteByte((byte)b);
			byte[] h = head.GetBuffer();
			long n = head.Length;
			if (n >= 4 && h[n - 4] == '\r' && h[n - 3] == '\n' && h[n - 2] == '\r' && h[n - 1] == '\n')
				return Encoding.Latin1.GetString(h, 0, (int)n - 4);
		}
		throw new IOException("request head too long");
	}

	static byte[] ReadBody(Stream stream, int length)
	{
		byte[] body = new byte[Math.Max(0, Math.Min(length, 1 << 20))];
		stream.ReadExactly(body, 0, body.Length);
		return body;
	}

	static void Reply(Stream stream, int status, string reason, string text)
	{
		byte[] body = Encoding.UTF8.GetBytes(text);
		Write(stream, "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " +
			body.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(body, 0, body.Length);
	}

	static void Write(Stream stream, string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}
}
