// Stand-in for the game's server: serves login.php, register.php, setResults.php,
// getUserResults.php and getRanking.php on http://127.0.0.1:PORT/, keeping everything in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
	class User { public int id; public string username, password; }
	class Record { public int score; public float time; }

	readonly HttpListener listener = new HttpListener();
	readonly List<User> users = new List<User>();
	readonly Dictionary<(int user, int level), Record> records = new Dictionary<(int user, int level), Record>();

	public static void Main(string[] args)
	{
		new GameServer(int.Parse(args[0]));
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public GameServer(int port)
	{
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (HttpListenerException) { return; }
			catch (ObjectDisposedException) { return; }
			string body;
			lock (users)
				body = Answer(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.QueryString);
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
			context.Response.StatusCode = body == null ? 404 : 200;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static int Number(NameValueCollection query, string name)
	{
		int value;
		return int.TryParse(query[name], out value) ? value : -1;
	}

	/// <summary>The body for a page and its query values; null for a page that is not there.</summary>
	string Answer(string page, NameValueCollection query)
	{
		string username = query["username"], password = query["password"];
		int userId = Number(query, "user_id"), levelId = Number(query, "level_id");
		Record record;
		switch (page)
		{
			case "register.php":
				if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || users.Any(u => u.username == username))
					return "error";
				users.Add(new User { id = users.Count + 1, username = username, password = password });
				return "registered";
			case "login.php":
				User user = users.Find(u => u.username == username && u.password == password);
				return user == null ? "error" : user.id + "|" + user.username;
			case "setResults.php":
				float time;
				int score = Number(query, "score");
				if (users.All(u => u.id != userId) || score < 0 ||
					!float.TryParse(query["time"], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
					return "error";
				records.TryGetValue((userId, levelId), out record);
				if (record != null && (score < record.score || score == record.score && time >= record.time))
					return "not updated";
				records[(userId, levelId)] = new Record { score = score, time = time };
				return "updated";
			case "getUserResults.php":
				return records.TryGetValue((userId, levelId), out record) ? record.score + "|" + Format(record.time) : "error";
			case "getRanking.php":
				return string.Join("\n", records.Where(r => r.Key.level == levelId)
					.OrderByDescending(r => r.Value.score).ThenBy(r => r.Value.time)
					.Take(Math.Max(Number(query, "num_ranks"), 0))
					.Select(r => users.Find(u => u.id == r.Key.user).username + "|" + r.Value.score + "|" + Format(r.Value.time)));
			default:
				return null;
		}
	}

	static string Format(float time) { return time.ToString(CultureInfo.InvariantCulture); }
}
