// Stand-in for the game's web servers (account, game, event, news, code): in-memory, for local runs and tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
	public class Server : IDisposable
	{
		public const string CREDIT_NOT_ENOUGH = "Credit Not Enough";
		public const string ASSIST_NOT_ENOUGH = "Assist Not Enough";
		public const string FRAG_NOT_ENOUGH = "Frag Not Enough";
		public const string EVENT_EXPIRED = "Event Expired";
		public const string MAP_NOT_FOUND = "Map Not Found";
		public const string UNKNOWN_ERROR = "Unknown Error";
		public const string NOT_LOGGED_IN = "Not Logged In";
		public const string CODE_INVALID = "Code Invalid";
		public const int FREE_CREDIT_MAX = 3;
		public const int PAID_CREDIT_MAX = 3;
		public const int REFILL_PRICE = 100;	// bits for a paid credit refill
		public const int ASSIST_PRICE = 25;	// bits for one assist
		// ShopType of the purchase records this server writes (tracks and items bought with frags, bit spends).
		public const string SHOP_TYPE = "CODE";

		public class Event
		{
			public int Id;
			public string SongId = "";
			public string Type = "REGULAR";
			public DateTime Start, End;
			public List<string> Maps = new List<string>();
		}

		public class NewsItem
		{
			public long Id;
			public string Type = "", Message = "", Url = "";
			public string[] Keys;	// null or empty: sent for every key
			public byte[] Image;	// null: a 1x1 PNG
		}

		public class Player
		{
			public string UserId, Token;
			public int Rank, Exp;
			public Dictionary<string, JsonObject> Maps = new Dictionary<string, JsonObject>();
			public List<JsonObject> Purchases = new List<JsonObject>();
			public int FreeCredit = FREE_CREDIT_MAX, PaidCredit, Assist, Frag;
			public DateTime FreeCreditTime = DateTime.UtcNow;
			public float FreeCreditHours = 12;
			public string PlayCode = "";
			public bool PlayPaid;
		}

		class Session
		{
			public Player Account, Game;
		}

		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		// Tests may change these between requests (lock Lock while the server runs).
		public readonly List<Event> Events = new List<Event>();
		public readonly List<NewsItem> News = new List<NewsItem>();
		public readonly List<JsonObject> Tracks = new List<JsonObject>();	// CTrackList.TrackSongInfo objects, sent as they are
		public readonly Dictionary<string, int> ItemPrices = new Dictionary<string, int>();	// frag prices for /event/buyItem: the game's avatar list, items priced in frags
		public readonly string[] Discarded = { "NONE:0", "NONE:0" };	// the two prizes an event result offers beside the one won ("" for none)
		public readonly object Lock = new object();
		public string Url { get; private set; }

		readonly Dictionary<string, Tuple<string, Player>> m_logins = new Dictionary<string, Tuple<string, Player>>();	// "ge"/"ac"/"go"/"gc" + name -> password, account
		readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();	// user id -> account
		readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
		HttpListener m_listener;
		int m_nextId = 100001, m_nextOrder = 1;

		public static Server Start(int port)
		{
			if (port == 0)
			{
				TcpListener l = new TcpListener(IPAddress.Loopback, 0);
				l.Start();
				port = ((IPEndPoint)l.LocalEndpoint).Port;
				l.Stop();
			}
			Server s = new Server();
			foreach (JsonNode a in JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "_avatorlist.json")))["avators"].AsArray())
				if ((string)a["curreny"] == "FRAG")
					s.ItemPrices[(string)a["id"]] = Int(a, "price");
			s.Url = "http://localhost:" + port;
			s.m_listener = new HttpListener();
			s.m_listener.Prefixes.Add(s.Url + "/");
			s.m_listener.Start();
			new Thread(s.Loop) { IsBackground = true }.Start();
			return s;
		}

		// What an operator would have set: events, tracks for sale and news from a JSON file, each time
		// given in hours from now ("startHours", "endHours").
		public void LoadContent(string file)
		{
			JsonNode c = JsonNode.Parse(File.ReadAllText(file));
			DateTime now = DateTime.UtcNow;
			lock (Lock)
			{
				foreach (JsonNode e in c["events"].AsArray())
					Events.Add(new Event { Id = Int(e, "id"), SongId = (string)e["songId"], Start = now.AddHours((double)e["startHours"]), End = now.AddHours((double)e["endHours"]), Maps = e["maps"].AsArray().Select(m => (string)m).ToList() });
				foreach (JsonNode t in c["tracks"].AsArray())
				{
					JsonObject o = (JsonObject)t.DeepClone();
					foreach (string k in new[] { "start", "end" })
						if (o.Remove(k + "Hours", out JsonNode h))
							o["time" + k] = Ms(now.AddHours((double)h));
					Tracks.Add(o);
				}
				foreach (JsonNode n in c["news"].AsArray())
					News.Add(new NewsItem { Id = Int(n, "id"), Type = (string)n["type"], Message = (string)n["message"], Url = (string)n["url"] });
			}
		}

		public Player FindPlayer(string userId)
		{
			lock (Lock)
			{
				Player p;
				return m_players.TryGetValue(userId ?? "", out p) ? p : null;
			}
		}

		public void Stop()
		{
			if (m_listener.IsListening)
				m_listener.Close();
		}

		public void Dispose() => Stop();

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try
				{
					c = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Dictionary<string, byte[]> f = ReadForm(c.Request);
					lock (Lock)
						Handle(c, c.Request.Url.AbsolutePath, f);
				}
				catch (Exception e)
				{
					try
					{
						Text(c, 500, e.Message);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		void Handle(HttpListenerContext c, string path, Dictionary<string, byte[]> f)
		{
			Cookie ck = c.Request.Cookies["sid"];
			Session s = null;
			if (ck != null)
				m_sessions.TryGetValue(ck.Value, out s);
			// the Google Play / Game Center id of /newUser*Id and /bind*
			bool google = path.Contains("Google");
			string ext = Field(f, google ? "googleid" : "gameCenterId"), key = (google ? "go" : "gc") + ext, err = "";
			Tuple<string, Player> login;
			Player p;
			switch (path)
			{
				case "/newUser":
					string name = "guest" + Hex(6), pw = Hex(8);
					m_logins["ge" + name] = Tuple.Create(pw, NewPlayer());
					Json(c, new JsonObject { ["err"] = "", ["username"] = name, ["password"] = pw });
					return;
				case "/newUserGoogleId":
				case "/newUserGameCenterId":
					bool exist = m_logins.ContainsKey(key);
					if (ext != "" && !exist)
						m_logins[key] = Tuple.Create(ext, NewPlayer());
					Json(c, new JsonObject { ["err"] = ext == "" ? "No Id" : "", ["state"] = exist ? "exist" : "created" });
					return;
				case "/bindGooglePlay":
				case "/bindGameCenter":
					if (s == null || s.Account == null)
						err = NOT_LOGGED_IN;
					else if (ext == "")
						err = "No Id";
					else if (m_logins.TryGetValue(key, out login) && login.Item2 != s.Account)
						err = "Already Bound";
					else
						m_logins[key] = Tuple.Create(ext, s.Account);
					Json(c, new JsonObject { ["err"] = err });
					return;
				case "/login":
					bool ok;
					if (m_players.TryGetValue(Field(f, "username"), out p))
					{
						// game server: the user id and token from /token
						ok = p.Token != null && p.Token == Field(f, "password");
						if (ok)
							Login(c, ref s).Game = p;
					}
					else
					{
						ok = m_logins.TryGetValue(Field(f, "username"), out login) && login.Item1 == Field(f, "password");
						if (ok)
							Login(c, ref s).Account = login.Item2;
					}
					Json(c, new JsonObject { ["err"] = ok ? "" : "Wrong Account Or Password", ["result"] = ok ? "succeed" : "fail" });
					return;
				case "/token":
					if (s == null || s.Account == null)
					{
						Json(c, new JsonObject { ["err"] = NOT_LOGGED_IN });
						return;
					}
					s.Account.Token = Hex(16);
					Json(c, new JsonObject { ["err"] = "", ["userid"] = s.Account.UserId, ["token"] = s.Account.Token });
					return;
				case "/logout":
					if (ck != null)
					{
						m_sessions.Remove(ck.Value);
						c.Response.AppendHeader("Set-Cookie", "sid=; Path=/; Max-Age=0");
					}
					Json(c, new JsonObject { ["err"] = "" });
					return;
				case "/uploadRecord":
					if ((p = Game(c, s)) == null)
						return;
					foreach (JsonNode m in Unzip(f)["maps"]?.AsArray() ?? new JsonArray())
					{
						string id = (string)m?["mapID"];
						if (id != null && (!p.Maps.TryGetValue(id, out JsonObject old) || Int(m, "HighScore") > Int(old, "HighScore")))
							p.Maps[id] = (JsonObject)m.DeepClone();
					}
					Uploaded(c, f, new JsonObject { ["maps"] = new JsonArray(p.Maps.Values.Select(m => m.DeepClone()).ToArray()) });
					return;
				case "/uploadPlayerData":
					if ((p = Game(c, s)) == null)
						return;
					JsonNode d = Unzip(f);
					int rank = Int(d, "rank"), exp = Int(d, "exp");
					if (rank > p.Rank || rank == p.Rank && exp > p.Exp)
					{
						p.Rank = rank;
						p.Exp = exp;
					}
					foreach (JsonNode r in d["purchaseRecord"]?.AsArray() ?? new JsonArray())
					{
						JsonObject old = p.Purchases.FirstOrDefault(x => Key(x) == Key(r));
						if (old == null)
							p.Purchases.Add((JsonObject)r.DeepClone());
						else if (r["Finished"]?.GetValue<bool>() == true)
							old["Finished"] = true;
					}
					Uploaded(c, f, new JsonObject { ["rank"] = p.Rank, ["exp"] = p.Exp, ["purchaseRecord"] = new JsonArray(p.Purchases.Select(x => x.DeepClone()).ToArray()) });
					return;
				case "/get":
					string[] keys = Field(f, "key").Split(',');
					IEnumerable<NewsItem> news = News.Where(n => n.Keys == null || n.Keys.Length == 0 || n.Keys.Intersect(keys).Any());
					Json(c, new JsonObject { ["news"] = new JsonArray(news.Select(n => (JsonNode)new JsonObject { ["id"] = n.Id, ["type"] = n.Type ?? "", ["message"] = n.Message ?? "", ["url"] = n.Url ?? "" }).ToArray()) });
					return;
				case "/load":
					NewsItem item = News.FirstOrDefault(x => x.Id.ToString() == Field(f, "id"));
					if (item == null)
						Text(c, 404, "Not Found");
					else
						Send(c, 200, item.Image ?? Png, "image/png");
					return;
			}
			if (path.StartsWith("/code/"))
				Json(c, new JsonObject { ["error"] = CODE_INVALID });	// code entry and commit: no code is ever redeemed
			else if (path.StartsWith("/event/"))
				EventCall(c, path, f, s);
			else
				Text(c, 404, "Not Found");
		}

		// The pull-back (getRecordMode=1) answers with the stored data as gzip(JSON), else with a result.
		static void Uploaded(HttpListenerContext c, Dictionary<string, byte[]> f, JsonObject stored)
		{
			if (Field(f, "getRecordMode") == "1")
				Gzip(c, stored);
			else
				Json(c, new JsonObject { ["err"] = "", ["result"] = "succeed" });
		}

		void EventCall(HttpListenerContext c, string path, Dictionary<string, byte[]> f, Session s)
		{
			Player p = Game(c, s);
			if (p == null)
				return;
			if (p.FreeCredit < FREE_CREDIT_MAX && DateTime.UtcNow - p.FreeCreditTime >= TimeSpan.FromHours(p.FreeCreditHours))
			{
				p.FreeCredit = FREE_CREDIT_MAX;
				p.FreeCreditTime = DateTime.UtcNow;
			}
			string err = null;
			JsonObject result = null;
			int price;
			switch (path)
			{
				case "/event/userdata":
					break;
				case "/event/enter":
					err = Enter(p, f);
					break;
				case "/event/result":
					{
						if (p.PlayCode == "" || Field(f, "code") != p.PlayCode)
						{
							err = UNKNOWN_ERROR;
							break;
						}
						bool clear = Field(f, "clear") == "T";
						int frag = Math.Max(0, Int(Field(f, "score"))) / (clear ? 10000 : 20000);
						JsonArray bonus = new JsonArray("BASE"), pc = new JsonArray(frag);
						if (p.PlayPaid)
						{
							bonus.Add("PAID");
							pc.Add(frag / 2);
							frag += frag / 2;
						}
						p.Frag += frag + (clear ? 5 : 0);
						p.PlayCode = "";
						result = new JsonObject { ["frag"] = frag, ["fragBonus"] = bonus, ["fragBonusPc"] = pc, ["itemid"] = new JsonArray(clear ? "FRAG:5" : "NONE:0", Discarded[0], Discarded[1]), ["itemRarity"] = 0 };
						break;
					}
				case "/event/refillcredit":
					p.PaidCredit = PAID_CREDIT_MAX;
					Spend(p, "refillcredit", REFILL_PRICE);
					break;
				case "/event/buyAssist":
					if (Int(Field(f, "number")) <= 0)
						err = UNKNOWN_ERROR;
					else
					{
						p.Assist += Int(Field(f, "number"));
						Spend(p, "buyAssist", ASSIST_PRICE * Int(Field(f, "number")));
					}
					break;
				case "/event/buyItem":
					err = ItemPrices.TryGetValue(Field(f, "itemid"), out price) ? Buy(p, Field(f, "itemid"), price) : UNKNOWN_ERROR;
					break;
				case "/event/buyTrack":
					{
						string mapid = Field(f, "mapid");
						JsonNode m = Tracks.SelectMany(t => t["info"]?["maps"]?.AsArray() ?? new JsonArray()).FirstOrDefault(x => x?["mapid"]?.ToString() == mapid);
						err = m == null ? MAP_NOT_FOUND : Buy(p, mapid, Int(m, "price"));
						break;
					}
				default:
					Text(c, 404, "Not Found");
					return;
			}
			if (err != null)
			{
				Text(c, 400, err);
				return;
			}
			JsonArray events = new JsonArray();
			foreach (Event e in Events)
			{
				JsonArray maps = new JsonArray(e.Maps.Select(x => (JsonNode)new JsonObject { ["mapid"] = x }).ToArray());
				events.Add(new JsonObject { ["eventid"] = e.Id, ["timestart"] = Ms(e.Start), ["timeend"] = Ms(e.End), ["info"] = new JsonObject { ["songid"] = e.SongId, ["eventType"] = e.Type, ["maps"] = maps } });
			}
			Json(c, new JsonObject
			{
				["events"] = events,
				["userdata"] = new JsonObject { ["freecredit"] = p.FreeCredit, ["paidcredit"] = p.PaidCredit, ["freecredittime"] = Ms(p.FreeCreditTime), ["assist"] = p.Assist, ["frag"] = p.Frag, ["frtime"] = p.FreeCreditHours },
				["eventcreditrecord"] = new JsonObject { ["code"] = p.PlayCode },
				["eventresult"] = result ?? new JsonObject { ["frag"] = 0, ["fragBonus"] = new JsonArray(), ["fragBonusPc"] = new JsonArray(), ["itemid"] = new JsonArray(), ["itemRarity"] = 0 },
				["tracks"] = new JsonObject { ["tracks"] = new JsonArray(Tracks.Select(t => t.DeepClone()).ToArray()) },
			});
		}

		string Enter(Player p, Dictionary<string, byte[]> f)
		{
			string map = Field(f, "mapid"), id = Field(f, "eventid");
			Event e = Events.FirstOrDefault(x => x.Maps.Contains(map) && (id == "" || x.Id.ToString() == id));
			if (e == null)
				return MAP_NOT_FOUND;
			if (new DateTimeOffset(e.Start) > DateTimeOffset.Now || new DateTimeOffset(e.End) <= DateTimeOffset.Now)
				return EVENT_EXPIRED;
			bool paid = Field(f, "credittype") == "PAID";
			if ((paid ? p.PaidCredit : p.FreeCredit) <= 0)
				return CREDIT_NOT_ENOUGH;
			// "HP:1", "Heal:2", "HP:1,Heal:2": one assist per level
			int assist = Field(f, "assist").Split(',', StringSplitOptions.RemoveEmptyEntries).Sum(a => Int(a.Substring(a.IndexOf(':') + 1)));
			if (assist > p.Assist)
				return ASSIST_NOT_ENOUGH;
			p.Assist -= assist;
			if (paid)
				p.PaidCredit--;
			else
			{
				if (p.FreeCredit == FREE_CREDIT_MAX)
					p.FreeCreditTime = DateTime.UtcNow;
				p.FreeCredit--;
			}
			p.PlayCode = Hex(8);
			p.PlayPaid = paid;
			return null;
		}

		string Buy(Player p, string id, int price)
		{
			if (p.Purchases.Any(r => r["Content"]?.ToString() == id && r["ItemType"]?.ToString() == "ITEM"))
				return null;
			if (p.Frag < price)
				return FRAG_NOT_ENOUGH;
			p.Frag -= price;
			Record(p, id, id, "ITEM", price);
			return null;
		}

		// Bits are held on the device: a spend is a finished BITS record of minus the price, which the
		// next player data pull-back brings to the save.
		void Spend(Player p, string sku, int bits) => Record(p, (-bits).ToString(), sku, "BITS", bits);

		void Record(Player p, string content, string sku, string type, int cost)
		{
			p.Purchases.Add(new JsonObject { ["Content"] = content, ["ItemSku"] = sku, ["OrderID"] = "S" + m_nextOrder++, ["ShopType"] = SHOP_TYPE, ["ItemType"] = type, ["Time"] = DateTime.Now.Ticks.ToString(), ["Cost"] = cost, ["Finished"] = true });
		}

		Player NewPlayer()
		{
			Player p = new Player { UserId = (m_nextId++).ToString() };
			m_players[p.UserId] = p;
			return p;
		}

		Session Login(HttpListenerContext c, ref Session s)
		{
			if (s == null)
			{
				string id = Hex(16);
				s = m_sessions[id] = new Session();
				c.Response.AppendHeader("Set-Cookie", "sid=" + id + "; Path=/");
			}
			return s;
		}

		static Player Game(HttpListenerContext c, Session s)
		{
			if (s != null && s.Game != null)
				return s.Game;
			Text(c, 401, NOT_LOGGED_IN);
			return null;
		}

		static string Key(JsonNode r) => string.Join("|", new[] { "OrderID", "ItemSku", "Content", "ShopType", "ItemType" }.Select(k => r?[k]?.ToString()));

		static string Ms(DateTime d) => new DateTimeOffset(d).ToUnixTimeMilliseconds().ToString();

		static string Hex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

		static int Int(string s) => int.TryParse(s, out int i) ? i : 0;

		static int Int(JsonNode n, string name) => Int(n?[name]?.ToString());

		static string Field(Dictionary<string, byte[]> f, string name) => f.TryGetValue(name, out byte[] b) ? Encoding.UTF8.GetString(b) : "";

		static JsonNode Unzip(Dictionary<string, byte[]> f)
		{
			byte[] b;
			if (!f.TryGetValue("data", out b) || b.Length == 0)
				return new JsonObject();
			using (StreamReader r = new StreamReader(new GZipStream(new MemoryStream(b), CompressionMode.Decompress), Encoding.UTF8))
				return JsonNode.Parse(r.ReadToEnd()) ?? new JsonObject();
		}

		static void Text(HttpListenerContext c, int status, string text) => Send(c, status, Encoding.UTF8.GetBytes(text), "text/plain");

		static void Json(HttpListenerContext c, JsonObject o) => Send(c, 200, Encoding.UTF8.GetBytes(o.ToJsonString()), "application/json");

		static void Gzip(HttpListenerContext c, JsonObject o)
		{
			MemoryStream ms = new MemoryStream();
			using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
			{
				byte[] b = Encoding.UTF8.GetBytes(o.ToJsonString());
				gz.Write(b, 0, b.Length);
			}
			Send(c, 200, ms.ToArray(), "application/octet-stream");
		}

		static void Send(HttpListenerContext c, int status, byte[] body, string type)
		{
			c.Response.StatusCode = status;
			c.Response.ContentType = type;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}

		// Query fields plus the body: x-www-form-urlencoded or multipart/form-data.
		static Dictionary<string, byte[]> ReadForm(HttpListenerRequest rq)
		{
			Dictionary<string, byte[]> f = new Dictionary<string, byte[]>();
			foreach (string k in rq.QueryString.AllKeys.Where(k => k != null))
				f[k] = Encoding.UTF8.GetBytes(rq.QueryString[k]);
			MemoryStream ms = new MemoryStream();
			rq.InputStream.CopyTo(ms);
			byte[] body = ms.ToArray();
			string type = rq.ContentType ?? "";
			Match bm = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
			if (type.StartsWith("multipart/form-data") && bm.Success)
			{
				byte[] delim = Encoding.ASCII.GetBytes("--" + bm.Groups[1].Value);
				int pos = Find(body, delim, 0);
				while (pos >= 0)
				{
					int start = pos + delim.Length;
					int head = Find(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
					int next = head < 0 ? -1 : Find(body, delim, head + 4);
					if (next < 0)
						break;
					Match nm = Regex.Match(Encoding.UTF8.GetString(body, start, head - start), "[;\\s]name=\"?([^\";\\r\\n]*)");
					if (nm.Success)
						f[nm.Groups[1].Value] = body.Skip(head + 4).Take(Math.Max(0, next - 2 - head - 4)).ToArray();
					pos = next;
				}
			}
			else if (body.Length > 0)
			{
				var q = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
				foreach (string k in q.AllKeys.Where(k => k != null))
					f[k] = Encoding.UTF8.GetBytes(q[k]);
			}
			return f;
		}

		static int Find(byte[] a, byte[] p, int from) => a.AsSpan(from).IndexOf(p) is int i && i >= 0 ? i + from : -1;
	}
}
