// Stand-in for the game's web servers: /cmd/sync, /cmd/findgame2, /cmd/savegame2, blank answers elsewhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class GameServerHost
	{
		record User(string Pass, Dictionary<string, List<string>> Form);
		record Game(int Id, int Room, int UserID, int Seed, bool P1, string Car, string Positions, string Ingame);

		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
		static readonly object sync = new object();
		static TcpListener listener;
		static Dictionary<int, User> users;
		static List<Game> games;
		static int nextUser, nextGame;

		public static int Start(int port)
		{
			users = new Dictionary<int, User>();
			games = new List<Game>();
			nextUser = 1;
			nextGame = 1;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			TcpListener l = listener;
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient c;
					try { c = await l.AcceptTcpClientAsync(); }
					catch { return; }
					_ = Task.Run(() => Serve(c));
				}
			});
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		public static void Stop()
		{
			listener?.Stop();
			listener = null;
		}

		static async Task Serve(TcpClient client)
		{
			using (client)
			{
				NetworkStream s = client.GetStream();
				var buf = new MemoryStream();
				var chunk = new byte[16384];
				int head;
				while ((head = buf.GetBuffer().AsSpan(0, (int)buf.Length).IndexOf("\r\n\r\n"u8)) < 0)
				{
					int n = await s.ReadAsync(chunk);
					if (n == 0) return;
					buf.Write(chunk, 0, n);
				}
				string[] lines = Encoding.ASCII.GetString(buf.GetBuffer(), 0, head).Split("\r\n");
				var headers = lines.Skip(1).Select(h => h.Split(':', 2)).Where(h => h.Length == 2)
					.ToDictionary(h => h[0].Trim().ToLowerInvariant(), h => h[1].Trim());
				int length = headers.TryGetValue("content-length", out string cl) ? int.Parse(cl) : 0;
				while (buf.Length < head + 4 + length)
				{
					int n = await s.ReadAsync(chunk);
					if (n == 0) break;
					buf.Write(chunk, 0, n);
				}
				string body = Encoding.UTF8.GetString(buf.GetBuffer(), head + 4, (int)buf.Length - head - 4);
				string path = lines[0].Split(' ')[1].Split('?')[0];
				int code = 200;
				string type = "text/plain";
				byte[] answer;
				try
				{
					var form = ParseForm(body, headers.GetValueOrDefault("content-type", ""));
					string json = null;
					lock (sync)
					{
						if (path.EndsWith("/cmd/sync")) json = SyncUser(form);
						else if (path.EndsWith("/cmd/findgame2")) json = FindGame(form);
						else if (path.EndsWith("/cmd/savegame2")) SaveGame(form);
					}
					answer = Encoding.UTF8.GetBytes(json ?? "");
					if (json != null) type = "application/json";
					else if (Regex.IsMatch(path, @"\.(png|jpe?g|gif)$", RegexOptions.IgnoreCase))
					{
						answer = BlankPng;
						type = "image/png";
					}
				}
				catch (Exception e)
				{
					code = 500;
					answer = Encoding.UTF8.GetBytes(e.Message);
				}
				byte[] top = Encoding.ASCII.GetBytes($"HTTP/1.1 {code} {(code == 200 ? "OK" : "Error")}\r\nContent-Type: {type}\r\nContent-Length: {answer.Length}\r\nConnection: close\r\n\r\n");
				await s.WriteAsync(top);
				await s.WriteAsync(answer);
			}
		}

		static Dictionary<string, List<string>> ParseForm(string body, string contentType)
		{
			var form = new Dictionary<string, List<string>>();
			void Add(string k, string v)
			{
				if (!form.TryGetValue(k, out var list)) form[k] = list = new List<string>();
				list.Add(v);
			}
			Match b = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
			if (contentType.Contains("multipart/form-data") && b.Success)
			{
				foreach (string part in body.Split("--" + b.Groups[1].Value))
				{
					int i = part.IndexOf("\r\n\r\n");
					Match name = Regex.Match(part, "name=\"?([^\";\r\n]*)\"?");
					if (i < 0 || !name.Success) continue;
					string v = part.Substring(i + 4);
					Add(name.Groups[1].Value, v.EndsWith("\r\n") ? v[..^2] : v);
				}
			}
			else
			{
				foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					Add(WebUtility.UrlDecode(kv[0]), kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "");
				}
			}
			return form;
		}

		static string F(Dictionary<string, List<string>> form, string key) => form.TryGetValue(key, out var v) ? v[0] : "";

		static int I(Dictionary<string, List<string>> form, string key) => int.TryParse(F(form, key), out int n) ? n : 0;

		static JObject Settings() => JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));

		static string SyncUser(Dictionary<string, List<string>> form)
		{
			int id = I(form, "user_id");
			if (id <= 0) id = nextUser;
			nextUser = Math.Max(nextUser, id + 1);
			string pass = users.TryGetValue(id, out User old) ? old.Pass : F(form, "pass");
			if (pass == "") pass = Guid.NewGuid().ToString("N").Substring(0, 16);
			users[id] = new User(pass, form);
			return new JObject { ["settings"] = Settings(), ["userID"] = id, ["pass"] = pass }.ToString(Formatting.None);
		}

		static void SaveGame(Dictionary<string, List<string>> form)
		{
			games.Add(new Game(nextGame++, I(form, "room_id"), I(form, "user_id"), I(form, "seed"), F(form, "is_P1") == "1",
				F(form, "car_data"), F(form, "car_positions"), F(form, "ingame_data")));
		}

		static string FindGame(Dictionary<string, List<string>> form)
		{
			int room = I(form, "room_id"), id = I(form, "user_id");
			Game g = games.LastOrDefault(x => x.Room == room && x.UserID != id && x.Positions != "" && x.Car != "");
			if (g == null) return "null";
			var o = users.TryGetValue(g.UserID, out User u) ? u.Form : new Dictionary<string, List<string>>();
			return new JObject
			{
				["GameID"] = g.Id,
				["RoomID"] = g.Room,
				["IsPlayer1"] = !g.P1,
				["Opponent"] = new JObject
				{
					["UserID"] = g.UserID,
					["Name"] = F(o, "name"),
					["Country"] = Settings()["countryName"],
					["Wins"] = I(o, "wins"),
					["PictureURL"] = "http://images.example/user/" + g.UserID + ".png",
					["PictureTexture"] = null,
					["CarData"] = JToken.Parse(g.Car)
				},
				["MultiplayerData"] = new JObject
				{
					["OpponentPositions"] = g.Positions,
					["IngameData"] = g.Ingame == "" ? null : g.Ingame
				},
				["Seed"] = g.Seed,
				["SelfFinished"] = false
			}.ToString(Formatting.None);
		}
	}
}
