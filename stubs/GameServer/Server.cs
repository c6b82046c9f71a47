// Stands in for the game's web server: the PHP pages that WWW posts its forms to, answered on loopback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		// Analytics.php counts, keyed "Type Device".
		public readonly Dictionary<string, int> counts = new Dictionary<string, int>();
		// UploadLevel.php levels: UserName, LevelName, LevelInfo.
		public readonly List<string[]> levels = new List<string[]>();

		class Score { public string uid, user, truck; public float score; }
		readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
		readonly HttpListener listener = new HttpListener();

		public Server(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		// One request at a time, so the state needs no lock.
		void Serve()
		{
			while (true) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					return; // stopped
				}
				Dictionary<string, string> form = new Dictionary<string, string>();
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
					string[] kv = pair.Split('=', 2);
					form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
				}
				string answer = Answer(Path.GetFileName(context.Request.Url.AbsolutePath), form);
				if (answer == null) {
					context.Response.StatusCode = 404;
					answer = "";
				}
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.Close(Encoding.UTF8.GetBytes(answer), false);
			}
		}

		// " " is the game's empty answer: no codes, no rank (the "-" stays), no scores.
		string Answer(string page, Dictionary<string, string> form)
		{
			string F(string key) => form.GetValueOrDefault(key, "");
			switch (page) {
			case "Analytics.php":
				string key = F("Type") + " " + F("Device");
				counts[key] = counts.GetValueOrDefault(key) + 1;
				return counts[key].ToString();
			case "Codes.php":
				string codes = string.Join(",", File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "codes.txt")).Where(l => l.Trim() != ""));
				return codes == "" ? " " : codes;
			case "SubmitScore.php":
				List<Score> board = Board(F("Level"));
				board.RemoveAll(s => s.uid == F("UID"));
				board.Add(new Score { uid = F("UID"), user = F("UserName"), truck = F("Truck"), score = float.Parse(F("Score"), CultureInfo.InvariantCulture) });
				return "Upload Complete";
			case "GetRank.php":
			case "EndlessRank.php":
				int rank = Sorted(F("Level"), page == "EndlessRank.php").FindIndex(s => s.uid == F("UID"));
				return rank < 0 ? " " : (rank + 1).ToString();
			case "RetrieveScores.php":
				// scores:trucks:names, each ';'-separated with no trailing ';' (the game parses every entry).
				List<Score> list = Sorted(F("level"), F("action") == "GetEndless");
				if (F("action") == "GetUser") {
					list = list.FindAll(s => s.user.Contains(F("user"), StringComparison.OrdinalIgnoreCase));
				}
				if (list.Count == 0) {
					return " ";
				}
				return string.Join(";", list.Select(s => s.score.ToString(CultureInfo.InvariantCulture))) + ":"
					+ string.Join(";", list.Select(s => s.truck)) + ":" + string.Join(";", list.Select(s => s.user));
			case "UploadLevel.php":
				levels.Add(new[] { F("UserName"), F("LevelName"), F("LevelInfo") });
				return "Upload Complete";
			}
			return null;
		}

		List<Score> Board(string level)
		{
			if (!boards.ContainsKey(level)) {
				boards[level] = new List<Score>();
			}
			return boards[level];
		}

		// Fastest time first; on the endless board the longest distance first.
		List<Score> Sorted(string level, bool endless)
		{
			List<Score> board = Board(level);
			return (endless ? board.OrderByDescending(s => s.score) : board.OrderBy(s => s.score)).ToList();
		}
	}

	static class Program
	{
		// dotnet run --project stubs/GameServer -- [port]
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
			new Server(port);
			Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
