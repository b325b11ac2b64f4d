// Stand-in for the game's servers (game, message, rank, hub and log servers): an in-process HTTP server on a
// loopback port that answers every URL DataStream names, checking and signing with DataStream's MD5 rule and seed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace Stubs
{
	public class GameServer : IDisposable
	{
		const string CHECKSUM_SEED = "CHECKSUM_SEED_PLACEHOLDER";
		const double TIME_LIMIT = 60;
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public string Url;
		public double ClockOffset;	// seconds added to the server's own clock

		// store (seeded from GameServer/data/*.json)
		public JsonObject Connect;
		public JsonObject Balance, BalanceSub;	// null: their reads are refused
		public JsonObject Accounts;			// hub id -> {"password","nickname"}
		public JsonArray Popups;
		public Dictionary<string, JsonObject> Users = new Dictionary<string, JsonObject>();
		public Dictionary<string, List<string>> SaveHistory = new Dictionary<string, List<string>>();	// user -> extend of each save
		public Dictionary<string, HashSet<string>> ReadDays = new Dictionary<string, HashSet<string>>();	// user -> UTC days read
		public Dictionary<string, HashSet<int>> BannerTouches = new Dictionary<string, HashSet<int>>();
		public Dictionary<string, List<string>> Boss3Events = new Dictionary<string, List<string>>();
		public Dictionary<string, List<string>> Invite40Events = new Dictionary<string, List<string>>();
		public Dictionary<string, List<JsonObject>> Messages = new Dictionary<string, List<JsonObject>>();
		public HashSet<int> OpenedMessages = new HashSet<int>();
		public HashSet<string> Receipts = new HashSet<string>();	// validated order ids
		public Dictionary<string, string> Tokens = new Dictionary<string, string>();	// udid -> push token
		public Dictionary<string, JsonObject> Ranks = new Dictionary<string, JsonObject>();	// id -> best result
		public List<string> Logs = new List<string>();
		public string SaveError;	// when set, saves are refused with this error message

		HttpListener listener;
		Thread loop;
		int messageIndex;
		readonly object gate = new object();

		public GameServer()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
			Connect = Load(dir, "connect.json").AsObject();
			Balance = Load(dir, "balance.json").AsObject();
			BalanceSub = Load(dir, "balance_sub.json").AsObject();
			Accounts = Load(dir, "accounts.json").AsObject();
			Popups = Load(dir, "popups.json").AsArray();
		}

		static JsonNode Load(string dir, string file)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(dir, file)));
		}

		public void Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			loop = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			loop.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		public void Dispose() { Stop(); }

		void Listen()
		{
			HttpListener l = listener;
			while (l.IsListening)
			{
				HttpListenerContext context;
				try { context = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			int status = 200;
			string answer;
			try
			{
				string text;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					text = reader.ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(text);
				lock (gate)
					answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, form);
				if (answer == null) { status = 404; answer = "not found"; }
			}
			catch (Exception e)
			{
				status = 500;
				answer = e.ToString();
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}

		// ---- clock and signing ----

		public double Clock
		{
			get { return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds + ClockOffset; }
		}

		// a JSON number that always has a fraction, so LitJson reads it as a double
		JsonNode Stamp()
		{
			return JsonNode.Parse(Clock.ToString("0.000", CultureInfo.InvariantCulture));
		}

		public static string CheckSum(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text + CHECKSUM_SEED));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		static string Json(JsonNode node) { return node.ToJsonString(jsonOptions); }

		static string Result(bool result, string error)
		{
			return Json(new JsonObject { ["result"] = result, ["error_msg"] = error });
		}

		static string Signed(string data, string extend = "")
		{
			return Json(new JsonObject { ["result"] = true, ["error_msg"] = "", ["data"] = data, ["check"] = CheckSum(data + extend), ["extend"] = extend });
		}

		JsonObject WithStamp(JsonObject obj)
		{
			JsonObject copy = obj.DeepClone().AsObject();
			copy["ServerStamp"] = Stamp();
			return copy;
		}

		static string Text(JsonNode node)
		{
			if (node == null) return string.Empty;
			if (node is JsonValue value && value.TryGetValue(out string s)) return s;
			return node.ToJsonString();
		}

		static List<T> Of<T>(Dictionary<string, List<T>> map, string user)
		{
			List<T> list;
			if (!map.TryGetValue(user, out list)) map[user] = list = new List<T>();
			return list;
		}

		// ---- routing ----

		string Answer(string path, NameValueCollection query, NameValueCollection form)
		{
			string mode = form["mode"] ?? query["mode"] ?? string.Empty;
			string head = form["head"] ?? string.Empty;
			string body = form["body"] ?? string.Empty;
			string extend = form["extend"] ?? string.Empty;
			string check = form["check"] ?? string.Empty;

			switch (path)
			{
			case "/auto_login_check.php":
				if (check != CheckSum(head + body)) return Json(new JsonObject { ["status"] = 0, ["error_msg"] = "CHECK_ERROR" });
				return HubLogin(form["loginid"] ?? string.Empty, form["loginpw"] ?? string.Empty);
			case "/cross_popup/popup_info.php":
				if (check != CheckSum(form["data"] ?? string.Empty)) return Json(new JsonObject { ["status"] = 0, ["error_msg"] = "CHECK_ERROR" });
				return Json(new JsonObject { ["status"] = 1, ["PopUpList"] = Popups.Count == 0 ? JsonValue.Create("null") : Popups.DeepClone() });
			case "/r100g/token.php":
				Tokens[query["udid"] ?? string.Empty] = query["token"] ?? string.Empty;
				return Json(new JsonObject { ["result"] = true });
			case "/r100g/get_time.php":
				return Json(new JsonObject { ["time"] = Stamp() });
			case "/r100g/update_result.php":
			case "/r100g/get_ranking.php":
			case "/r100g/get_ranking_friends.php":
				if (check != CheckSum(body)) return Result(false, "CHECK_ERROR");
				return Rank(path, body);
			case "/r100g/user_data.php":
			case "/r100g/banner_touch.php":
			case "/r100g/balance_data.php":
			case "/r100g/balance_sub.php":
			case "/r100g/connect.php":
			case "/r100g/event_log.php":
			case "/r100g/appcharge.php":
			case "/r100g/invite.php":
			case "/r100g/message.php":
			case "/glog/put.php":
				// extend is sent by the saves and the banner touch only (empty elsewhere)
				if (check != CheckSum(head + body + extend)) return Result(false, "CHECK_ERROR");
				break;
			default:
				return null;
			}

			JsonObject header = JsonNode.Parse(head).AsObject();
			if (path == "/r100g/user_data.php" || path == "/r100g/balance_sub.php" || path == "/r100g/appcharge.php" || path == "/r100g/banner_touch.php")
			{
				double ct = header["ct"] == null ? 0 : header["ct"].GetValue<double>();
				if (Math.Abs(ct - Clock) > TIME_LIMIT) return Result(false, "TIME_ERROR");
			}
			string user = Text(header["Loginid"]);
			if (user.Length == 0) user = Text(header["Hubid"]);
			if (user.Length == 0) user = Text(header["Deviceid"]);

			switch (mode)
			{
			case "GetConData":
				return Signed(Json(WithStamp(Connect)));
			case "ReadBalanceData":
				if (Balance == null) return Result(false, "NO_DATA");
				return Signed(Json(WithStamp(Balance)));
			case "MakeBalanceData":
				Balance = JsonNode.Parse(body).AsObject();
				return Json(new JsonObject { ["result"] = true });
			case "ReadBalanceDataSub":
				if (BalanceSub == null) return Result(false, "NO_DATA");
				return Signed(Json(WithStamp(BalanceSub)));
			case "ReadUserData":
				return ReadUser(user);
			case "SaveUserData":
			case "SaveUserDataTutorial":
				if (SaveError != null) return Result(false, SaveError);
				Users[user] = JsonNode.Parse(body).AsObject();
				Of(SaveHistory, user).Add(extend);
				return Json(new JsonObject { ["result"] = true });
			case "DeleteUserData":
				Users.Remove(user);
				return Json(new JsonObject { ["result"] = true });
			case "CheckAndUpdateUser":
				return BannerTouch(user, body, extend);
			case "SaveBoss3Event":
				Of(Boss3Events, user).Add(body);
				return Json(new JsonObject { ["result"] = true });
			case "SaveInvite40Event":
				Of(Invite40Events, user).Add(body);
				return Json(new JsonObject { ["result"] = true });
			case "SaveChargeData":
				return Charge(body);
			case "GetInviteCount":
				return Signed(Json(new JsonObject { ["InviteCount"] = Of(Invite40Events, user).Count }));
			case "GetMessageList":
				return Signed(Json(Unopened(user)));
			case "OpenMessage":
				JsonNode opened = JsonNode.Parse(body);
				OpenedMessages.Add(opened is JsonObject ? opened["MessageIndex"].GetValue<int>() : int.Parse(Text(opened)));
				return Json(new JsonObject { ["result"] = true });
			case "OpenAllMessage":
				foreach (JsonObject message in Of(Messages, user))
					OpenedMessages.Add(message["MessageIndex"].GetValue<int>());
				return Json(new JsonObject { ["result"] = true });
			case "GetTimeAndMessageCount":
				return Signed(Json(new JsonObject { ["ServerTime"] = Stamp(), ["MessageCount"] = Unopened(user).Count }));
			case "SendLog":
				Logs.Add(body);
				return Json(new JsonObject { ["result"] = true });
			}
			return Result(false, "MODE_ERROR");
		}

		// ---- modes ----

		string HubLogin(string id, string password)
		{
			JsonNode account = Accounts[id];
			if (id.Length == 0 || account == null || Text(account["password"]) != password)
				return Json(new JsonObject { ["status"] = 0, ["error_msg"] = "Login failed" });
			return Json(new JsonObject { ["status"] = 1, ["nickname"] = Text(account["nickname"]) });
		}

		string ReadUser(string user)
		{
			JsonObject stored;
			if (!Users.TryGetValue(user, out stored)) return Result(false, "USER_NOT_FOUND");

			string today = DateTime.UnixEpoch.AddSeconds(Clock).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			HashSet<string> days;
			if (!ReadDays.TryGetValue(user, out days)) ReadDays[user] = days = new HashSet<string>();
			bool firstToday = days.Add(today);

			JsonObject data = WithStamp(stored);
			data["DailyReward_flag"] = firstToday;
			if (firstToday) data["DailyRewardMessage"] = "Daily login reward: day " + days.Count;

			JsonObject extend = new JsonObject
			{
				["ReceiveMessageData"] = new JsonObject { ["isInitialize"] = true, ["ReceiveMessageItemList"] = Unopened(user) },
				["AttendanceData"] = new JsonObject { ["IsInitialize"] = true, ["Day"] = days.Count },
			};
			return Signed(Json(data), Json(extend));
		}

		string BannerTouch(string user, string body, string extend)
		{
			if (!Users.ContainsKey(user)) return Result(false, "USER_NOT_FOUND");
			int index = JsonNode.Parse(extend)["ImageBannerEventIndex"].GetValue<int>();
			HashSet<int> touched;
			if (!BannerTouches.TryGetValue(user, out touched)) BannerTouches[user] = touched = new HashSet<int>();
			if (!touched.Add(index)) return Result(false, "ALREADY_REWARDED");
			Users[user] = JsonNode.Parse(body).AsObject();
			return Signed(Json(WithStamp(Users[user])));
		}

		string Charge(string body)
		{
			JsonObject receipt = JsonNode.Parse(body).AsObject();
			bool tstore = receipt.ContainsKey("Txid");
			string orderKey = tstore ? "Txid" : "OrderId";
			string order = Text(receipt[orderKey]);
			if (order.Length == 0 || !Receipts.Add(order)) return Result(false, "RECEIPT_ERROR");
			return Signed(Json(new JsonObject { ["ProductId"] = Text(receipt["ProductId"]), [orderKey] = order, ["ServerStamp"] = Stamp() }));
		}

		public void AddMessage(string user, string json)
		{
			lock (gate)
			{
				JsonObject message = JsonNode.Parse(json).AsObject();
				message["MessageIndex"] = ++messageIndex;
				Of(Messages, user).Add(message);
			}
		}

		JsonArray Unopened(string user)
		{
			return new JsonArray(Of(Messages, user).Where(m => !OpenedMessages.Contains(m["MessageIndex"].GetValue<int>())).Select(m => m.DeepClone()).ToArray());
		}

		string Rank(string path, string body)
		{
			JsonObject request = JsonNode.Parse(body).AsObject();
			string id = Text(request["id"]);
			if (path == "/r100g/update_result.php")
			{
				JsonObject best;
				if (!Ranks.TryGetValue(id, out best) || request["score"].GetValue<double>() > best["score"].GetValue<double>())
					Ranks[id] = request;
				return Json(new JsonObject { ["result"] = true });
			}
			IEnumerable<KeyValuePair<string, JsonObject>> entries = Ranks;
			if (path == "/r100g/get_ranking_friends.php")
			{
				HashSet<string> ids = new HashSet<string>((request["friends"] as JsonArray ?? new JsonArray()).Select(Text)) { id };
				entries = entries.Where(e => ids.Contains(e.Key));
			}
			JsonArray ranking = new JsonArray();
			foreach (KeyValuePair<string, JsonObject> entry in entries.OrderByDescending(e => e.Value["score"].GetValue<double>()))
				ranking.Add(new JsonObject { ["id"] = entry.Key, ["score"] = entry.Value["score"].DeepClone(), ["rank"] = ranking.Count + 1 });
			return Json(new JsonObject { ["result"] = true, ["ranking"] = ranking });
		}
	}
}
