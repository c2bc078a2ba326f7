// Stand-in for the game server: the replies, computed from what is sent and a small in-memory state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServerStub
{
	/// <summary>
	/// Every reply is JSON text whose values are strings, as the client reads them with ToString()
	/// and then int.Parse. "flag" "0" is success; otherwise "ReturnValue" names the error.
	/// </summary>
	class Game
	{
		const string Host = "http://www.zenravan.example/psbrain/";
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly string[] Levels = { "Novice", "Apprentice", "Thinker", "Expert", "Master", "Genius" };

		class ItemDef
		{
			public int Price, Count, Days, IQ, Exp;
			public ItemDef(int price, int count, int days, int iq, int exp) { Price = price; Count = count; Days = days; IQ = iq; Exp = exp; }
		}

		// Star prices as in Resources/Common/Json/ItemList.json; shields (1xx) carry charges, 200 is
		// the star box opened by t054, 300/400 are EXP/IQ boosters (percent), 500 is kept only.
		static readonly Dictionary<int, ItemDef> Items = new Dictionary<int, ItemDef> {
			{ 101, new ItemDef(100, 1, 365, 0, 0) },
			{ 100, new ItemDef(200, 3, 365, 0, 0) },
			{ 200, new ItemDef(100, 3, 365, 0, 0) },
			{ 300, new ItemDef(200, 1, 7, 0, 20) },
			{ 400, new ItemDef(200, 1, 7, 10, 0) },
			{ 500, new ItemDef(100, 1, 365, 0, 0) },
		};
		const int StarBoxStars = 50, ShareStars = 10;

		// Settings of the server, read at its start (README): GIFT_CODES lists the valid gift codes
		// and what each pays ("SPRING26:10,WELCOME:5").
		readonly Dictionary<string, int> giftCodes = GiftCodes(Environment.GetEnvironmentVariable("GIFT_CODES"));
		// COUPON_ON: the coupon kind (1-5) that each player wins once, with their next reward or result answer.
		readonly int couponOn = int.TryParse(Environment.GetEnvironmentVariable("COUPON_ON"), out int kind) && kind >= 1 && kind <= 5 ? kind : 0;
		// GATE_VER: the version the gate answers (130 unless set); EVENT_IMGURL: the day's event banner, none unless set.
		readonly string gateVer = Environment.GetEnvironmentVariable("GATE_VER") ?? "130";
		readonly string eventImg = Environment.GetEnvironmentVariable("EVENT_IMGURL") ?? string.Empty;

		static Dictionary<string, int> GiftCodes(string setting)
		{
			var codes = new Dictionary<string, int>();
			foreach (string entry in (setting ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = entry.Split(':');
				int stars;
				if (kv.Length == 2 && int.TryParse(kv[1], out stars)) codes[kv[0].Trim()] = stars;
			}
			return codes;
		}

		class Item { public int Code, Count; public DateTime Finish; }

		class Player
		{
			public int Seq, IQ, Exp, Star = 100;
			public string IK, AndroidId, Nick = "", PicURL = "", Country = "US", GcmId = "";
			public List<string> Friends = new List<string>();
			public HashSet<string> Claimed = new HashSet<string>();
			public Dictionary<int, Item> Items = new Dictionary<int, Item>();
			public List<string[]> Coupons = new List<string[]>(); // { gifttype, GiftKey }
			public string LastOffer = "";
			public int Shield; // the shield the client's inventory picks from the item rows it was last sent (ItemInventory.GetShieldItem)
			public int Grade { get { return 1 + Exp / 100; } }
		}

		class Answer { public string GameType, Regdate; public int PickTime, IQ, Result, Order; }

		class Session
		{
			public string GroupNo, Regdate = "";
			public int Seq;
			public List<Answer> Answers = new List<Answer>();
			public bool Finished;
			public int IQ;
			public int[] P = new int[5];   // per group G1..G5 (PS, PM, PJ, PO, PC)
			public int[] BN = new int[5], B = new int[5];
		}

		class Match { public int Seq, OppSeq; public string Group, OppGroup, Regdate; }

		readonly object gate = new object();
		readonly List<Player> players = new List<Player>();
		readonly HashSet<string> pushIds = new HashSet<string>();
		readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		readonly List<Match> matches = new List<Match>();
		int answerOrder;

		static Dictionary<string, string> R(params object[] kv)
		{
			var row = new Dictionary<string, string>();
			for (int i = 0; i < kv.Length; i += 2)
				row[(string)kv[i]] = Convert.ToString(kv[i + 1], CultureInfo.InvariantCulture);
			return row;
		}

		static string Out(object reply) { return JsonSerializer.Serialize(reply, Json); }
		static string Fail(string code) { return Out(R("flag", "1", "ReturnValue", code)); }
		static string Get(Dictionary<string, string> f, string key) { string v; return f.TryGetValue(key, out v) ? v : string.Empty; }
		static int Int(Dictionary<string, string> f, string key) { int v; return int.TryParse(Get(f, key), out v) ? v : 0; }
		static string Today() { return DateTime.Now.ToString("yyyy-MM-dd"); }

		public string Gate()
		{
			return Out(R("cPost", Host + "Brain.asp", "ver", gateVer, "event", eventImg.Length > 0 ? "1" : "0", "imgurl", eventImg));
		}

		public string ExitAd()
		{
			return Out(R("URL", Host + "exitad.html", "img", Host + "exitad.png"));
		}

		public void RegisterPush(Dictionary<string, string> f)
		{
			lock (gate) pushIds.Add(Get(f, "gcm_id"));
		}

		public string PushIdOf(string androidId)
		{
			lock (gate)
			{
				Player p = ByAndroidId(androidId);
				return p != null && pushIds.Contains(p.GcmId) ? p.GcmId : string.Empty;
			}
		}

		public string Handle(Dictionary<string, string> f)
		{
			lock (gate)
			{
				try { return Dispatch(f); }
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer " + Get(f, "ptx") + ": " + e);
					return Fail("103");
				}
			}
		}

		string Dispatch(Dictionary<string, string> f)
		{
			string ptx = Get(f, "ptx");
			if (ptx == "t001") return Login(f);
			if (ptx == "t002") return SetNick(f);
			if (ptx == "t023") return RankMatchUser(Int(f, "tSeq"));
			Player p = ptx == "t601" || ptx == "t602" || ptx == "t603" ? ByAndroidId(Get(f, "android_id")) ?? BySeq(Int(f, "Seq")) : BySeq(Int(f, "Seq"));
			if (p == null) return Fail("1");
			switch (ptx)
			{
				case "t003": return Info(p);
				case "t006": return Share(p, Int(f, "StarCode"));
				case "t007": return Reward(p, Get(f, "accode"));
				case "t010": return Best3(p);
				case "t011": return Pentagon(p);
				case "t012": return AddAnswer(p, f);
				case "t014": return Result(p, f, false);
				case "t015": return Result(p, f, true);
				case "t020": return MatchList(p);
				case "t021": return MatchData(p, Get(f, "Group_no"));
				case "t022": return FindMatchUser(p);
				case "t030": return Ranking(p, Get(f, "pType"), Get(f, "pCountry"));
				case "t040": return FriendRank(p, Get(f, "ff"));
				case "t041": return IngameFriendRank(p);
				case "t050": return StoreOffer(p);
				case "t051": return Buy(p, Int(f, "ItemIdx"), true);
				case "t052": return Out(ItemRows(p));
				case "t053": return Buy(p, Int(f, "ItemIdx"), false);
				case "t054": return StarBox(p);
				case "t055": return GiftCode(p, Get(f, "giftcode").Trim());
				case "t601": return Out(R("flag", "0", "imgURL", Coupon(p, Get(f, "GiftNo")) != null ? Host + "coupon/" + Uri.EscapeDataString(Get(f, "GiftNo")) + ".png" : ""));
				case "t602": return DeleteCoupon(p, Get(f, "GiftNo"));
				case "t603": return Out(p.Coupons.Select(c => R("flag", "0", "gifttype", c[0], "GiftKey", c[1])).ToList());
			}
			return Fail("1");
		}

		Player BySeq(int seq) { return players.FirstOrDefault(x => x.Seq == seq); }
		Player ByAndroidId(string id) { return id.Length == 0 ? null : players.FirstOrDefault(x => x.AndroidId == id); }

		#region Players

		string Login(Dictionary<string, string> f)
		{
			string id = Get(f, "Android_ID");
			if (id.Length == 0) return Fail("1");
			Player p = ByAndroidId(id);
			if (p == null)
			{
				p = new Player { Seq = players.Count + 1, IK = Guid.NewGuid().ToString("N"), AndroidId = id };
				p.Coupons.Add(new[] { "1", "C" + p.Seq + "-1" });
				players.Add(p);
			}
			p.PicURL = Get(f, "PicURL");
			p.GcmId = Get(f, "GCM_ID");
			if (Get(f, "uCountry").Length > 0) p.Country = Get(f, "uCountry");
			return Out(R("flag", "0", "IK", p.IK, "Seq", p.Seq, "UserNick", p.Nick, "EPP", "0", "SView", "1"));
		}

		string SetNick(Dictionary<string, string> f)
		{
			Player p = ByAndroidId(Get(f, "Android_ID"));
			string nick = Get(f, "usernick").Trim();
			if (p == null || nick.Length == 0) return Fail("4");
			if (players.Any(x => x != p && string.Equals(x.Nick, nick, StringComparison.OrdinalIgnoreCase))) return Fail("5");
			p.Nick = nick;
			return Out(R("flag", "0", "ReturnValue", "0"));
		}

		string Info(Player p)
		{
			return Out(R("flag", "0", "IQ", p.IQ, "urank", RankOf(p), "RankPoint", RankPoint(p), "ExpPercent", p.Exp % 100,
				"UserNick", p.Nick, "LvText", LvText(p), "Grade", p.Grade, "Star", p.Star, "LvIdx", p.Grade, "PicURL", p.PicURL));
		}

		static string LvText(Player p) { return Levels[Math.Min(Levels.Length - 1, (p.Grade - 1) / 10)]; }

		/// <summary>Players with a nick, best first: IQ, then RankPoint, then who came first.</summary>
		List<Player> Ranked()
		{
			return players.Where(x => x.Nick.Length > 0).OrderByDescending(x => x.IQ).ThenByDescending(RankPoint).ThenBy(x => x.Seq).ToList();
		}

		int RankOf(Player p)
		{
			List<Player> ranked = Ranked();
			int i = ranked.IndexOf(p);
			return i >= 0 ? i + 1 : ranked.Count + 1;
		}

		/// <summary>The player's best finished play.</summary>
		int RankPoint(Player p)
		{
			return Finished(p).Select(s => s.IQ).DefaultIfEmpty(0).Max();
		}

		static Dictionary<string, string> RankRow(Player p, int rankNo, int rankPoint)
		{
			return R("flag", "0", "RankNO", rankNo, "SEQ", p.Seq, "uCountry", p.Country, "PicURL", p.PicURL, "UserNick", p.Nick,
				"IQ", p.IQ, "grade", p.Grade, "LVText", LvText(p), "RankPoint", rankPoint);
		}

		string Ranking(Player me, string type, string country)
		{
			List<Player> ranked = Ranked();
			IEnumerable<Player> list;
			switch (type)
			{
				case "RankCountry":
					return Out(ranked.GroupBy(x => x.Country.ToUpperInvariant())
						.Select(g => new { Country = g.First().Country, Point = g.Sum(RankPoint) })
						.OrderByDescending(c => c.Point).Take(20)
						.Select((c, i) => R("flag", "0", "RankNO", i + 1, "uCountry", c.Country, "RankPoint", c.Point)).ToList());
				case "RankCountryDetail":
					return Out(ranked.Where(x => string.Equals(x.Country, country, StringComparison.OrdinalIgnoreCase)).Take(20)
						.Select((x, i) => RankRow(x, i + 1, RankPoint(x))).ToList());
				case "RankMy":
					int at = ranked.IndexOf(me);
					list = ranked.Skip(Math.Max(0, (at < 0 ? ranked.Count : at) - 10)).Take(20);
					break;
				case "RankRecord":
					// The recent-matches tab: the players this one last played with, newest first.
					list = matches.AsEnumerable().Reverse().Where(m => m.Seq == me.Seq || m.OppSeq == me.Seq)
						.Select(m => BySeq(m.Seq == me.Seq ? m.OppSeq : m.Seq)).Where(x => x != null).Distinct().Take(20);
					break;
				default:
					list = ranked.Take(20);
					break;
			}
			return Out(list.Select(x => RankRow(x, ranked.IndexOf(x) + 1, RankPoint(x))).ToList());
		}

		/// <summary>ff lists the friends' profile ids; a friend is a player whose Android_ID is one of them.</summary>
		string FriendRank(Player me, string ff)
		{
			me.Friends = ff.Split(new[] { ',', ';', '|', ' ', '\t', '\r', '\n', '[', ']', '"', '\'' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			List<Player> ranked = Ranked();
			return Out(FriendsOf(me, ranked).Take(20).Select(x => RankRow(x, ranked.IndexOf(x) + 1, RankPoint(x))).ToList());
		}

		string IngameFriendRank(Player me)
		{
			List<Player> ranked = Ranked();
			return Out(FriendsOf(me, ranked).Select(x => R("flag", "0", "RankNO", ranked.IndexOf(x) + 1, "UserNick", x.Nick, "PicURL", x.PicURL, "uCountry", x.Country)).ToList());
		}

		/// <summary>The player and the friends named at the last t040, in rank order.</summary>
		static IEnumerable<Player> FriendsOf(Player me, List<Player> ranked)
		{
			return ranked.Where(x => x == me || me.Friends.Contains(x.AndroidId));
		}

		#endregion

		#region Plays

		/// <summary>
		/// One answer of a play; t021 hands these to an opponent's match. Only training and match runs
		/// post answers, and a wrong one with IQ 0 is a mistake the shield absorbed: it spends a charge.
		/// </summary>
		string AddAnswer(Player p, Dictionary<string, string> f)
		{
			Session s = SessionOf(p, Get(f, "Group_no"));
			s.Answers.Add(new Answer { GameType = Get(f, "gametype"), Regdate = Get(f, "regdate"), PickTime = Int(f, "picktime"),
				IQ = Int(f, "IQ"), Result = Int(f, "Result"), Order = answerOrder++ });
			Item shield;
			if (Get(f, "Result") == "0" && Int(f, "IQ") == 0 && p.Items.TryGetValue(p.Shield, out shield) && shield.Count > 0)
				shield.Count--;
			return Out(R("flag", "0"));
		}

		Session SessionOf(Player p, string groupNo)
		{
			Session s;
			if (!sessions.TryGetValue(groupNo, out s))
				sessions[groupNo] = s = new Session { GroupNo = groupNo, Seq = p.Seq };
			return s;
		}

		IEnumerable<Session> Finished(Player p) { return sessions.Values.Where(s => s.Seq == p.Seq && s.Finished); }

		/// <summary>
		/// t014 (training) and t015 (match): stores the play, adds its IQ (plus the IQ booster) to the
		/// player's IQ and experience, and flags the groups that beat every other stored play (BN*)
		/// or the player's own earlier plays (B*). A resent result changes nothing.
		/// </summary>
		string Result(Player p, Dictionary<string, string> f, bool match)
		{
			Session s = SessionOf(p, Get(f, "Group_no"));
			if (!s.Finished)
			{
				string[] keys = { "ps", "pm", "pj", "po", "pc" };
				for (int g = 0; g < 5; g++)
				{
					s.P[g] = Int(f, keys[g]);
					s.BN[g] = s.P[g] > 0 && sessions.Values.Where(o => o.Finished).All(o => o.P[g] < s.P[g]) ? 1 : 0;
					s.B[g] = s.P[g] > 0 && Finished(p).All(o => o.P[g] < s.P[g]) ? 1 : 0;
				}
				s.IQ = Int(f, "iq");
				s.Regdate = Get(f, "regdate");
				s.Finished = true;
				int iqBonus = 0, expBonus = 0;
				foreach (Item it in ActiveItems(p))
				{
					iqBonus = Math.Max(iqBonus, Items[it.Code].IQ);
					expBonus = Math.Max(expBonus, Items[it.Code].Exp);
				}
				p.IQ = Math.Max(0, p.IQ + s.IQ + s.IQ * iqBonus / 100);
				p.Exp += (100 + Math.Max(0, s.IQ) / 10) * (100 + expBonus) / 100;
				if (match && Get(f, "MatchGroupNO").Length > 0)
					matches.Add(new Match { Seq = p.Seq, Group = s.GroupNo, OppSeq = Int(f, "MatchSeq"), OppGroup = Get(f, "MatchGroupNO"), Regdate = s.Regdate });
			}
			// PS..PC: the player's average per group over finished plays, the scale of the result bars.
			List<Session> mine = Finished(p).ToList();
			var reply = R("flag", "0", "IQ", p.IQ, "CouponOn", WonCoupon(p));
			string[] names = { "S", "M", "J", "O", "C" };
			for (int g = 0; g < 5; g++)
			{
				reply["P" + names[g]] = ((int)mine.Average(o => o.P[g])).ToString(CultureInfo.InvariantCulture);
				if (!match)
				{
					reply["BNP" + names[g]] = s.BN[g].ToString(CultureInfo.InvariantCulture);
					reply["BP" + names[g]] = s.B[g].ToString(CultureInfo.InvariantCulture);
				}
			}
			return Out(reply);
		}

		string Best3(Player p)
		{
			return Out(Finished(p).OrderByDescending(s => s.IQ).Take(3)
				.Select(s => R("flag", "0", "IQ", s.IQ, "PickTime", s.Answers.Sum(a => a.PickTime))).ToList());
		}

		/// <summary>Each group 0..100: the player's average there against the best play of anyone.</summary>
		string Pentagon(Player p)
		{
			List<Session> mine = Finished(p).ToList();
			var reply = R("flag", "0", "IQ", p.IQ);
			string[] keys = { "PS", "PM", "PJ", "PO", "PC" };
			for (int g = 0; g < 5; g++)
			{
				int best = sessions.Values.Where(s => s.Finished).Select(s => s.P[g]).DefaultIfEmpty(0).Max();
				int pct = best <= 0 || mine.Count == 0 ? 0 : (int)Math.Min(100, mine.Average(s => s.P[g]) * 100 / best);
				reply[keys[g]] = pct.ToString(CultureInfo.InvariantCulture);
			}
			return Out(reply);
		}

		/// <summary>
		/// A play's answers grouped by GameType in G1..G5 order (at most 5 groups), each group in the
		/// order played. Only types "G1_x".."G5_x" count.
		/// </summary>
		static List<List<Answer>> Groups(Session s)
		{
			return s.Answers.Where(a => a.GameType.Length > 1 && a.GameType[0] == 'G' && a.GameType[1] >= '1' && a.GameType[1] <= '5')
				.OrderBy(a => a.GameType[1]).ThenBy(a => a.Regdate, StringComparer.Ordinal).ThenBy(a => a.Order)
				.GroupBy(a => a.GameType).Take(5).Select(g => g.ToList()).ToList();
		}

		/// <summary>Per-group scores and total of a play: its posted result, or else summed from its answers as the client does.</summary>
		static int[] Scores(Session s, out int total)
		{
			if (s.Finished)
			{
				total = s.IQ;
				return s.P;
			}
			int[] p = new int[5];
			foreach (List<Answer> group in Groups(s))
				foreach (Answer a in group)
				{
					int g = group[0].GameType[1] - '1';
					p[g] = Math.Max(0, p[g] + a.IQ);
				}
			total = p.Sum();
			return p;
		}

		/// <summary>
		/// The answers of Seq's play Group_no for a match against it, then a summary entry (Result
		/// "-1", a GameType of its own so that it closes the last group) with the play's PS..PC.
		/// </summary>
		string MatchData(Player owner, string groupNo)
		{
			Session s;
			if (!sessions.TryGetValue(groupNo, out s) || s.Seq != owner.Seq || Groups(s).Count == 0)
				return Out(new[] { R("flag", "1", "ReturnValue", "1") });
			var rows = new List<Dictionary<string, string>>();
			foreach (List<Answer> group in Groups(s))
				foreach (Answer a in group)
					rows.Add(R("flag", "0", "GameType", a.GameType, "Result", a.Result, "PickTime", a.PickTime, "IQ", a.IQ));
			int total;
			int[] p = Scores(s, out total);
			rows.Add(R("flag", "0", "GameType", "Total", "Result", "-1", "PickTime", "0", "IQ", total,
				"PS", p[0], "PM", p[1], "PJ", p[2], "PO", p[3], "PC", p[4]));
			return Out(rows);
		}

		/// <summary>The player's latest finished play that can be replayed, or null.</summary>
		Session LatestPlay(Player p)
		{
			return Finished(p).Where(s => Groups(s).Count > 0).OrderBy(s => s.Regdate, StringComparer.Ordinal).LastOrDefault();
		}

		int Score(string groupNo)
		{
			Session s;
			int total = 0;
			if (sessions.TryGetValue(groupNo, out s)) Scores(s, out total);
			return total;
		}

		/// <summary>The opponent nearest in IQ among other players with a replayable play.</summary>
		string FindMatchUser(Player me)
		{
			Player o = players.Where(x => x != me && x.Nick.Length > 0 && LatestPlay(x) != null)
				.OrderBy(x => Math.Abs(x.IQ - me.IQ)).ThenBy(x => x.Seq).FirstOrDefault();
			if (o == null) return Fail("1");
			Session s = LatestPlay(o);
			return Out(R("flag", "0", "Seq", o.Seq, "uCountry", o.Country, "PicURL", o.PicURL, "UserNIck", o.Nick, "IQ", o.IQ,
				"MatchIQ", s.IQ, "Group_NO", s.GroupNo, "Regdate", s.Regdate, "Rank", RankOf(o)));
		}

		string RankMatchUser(int seq)
		{
			Player o = BySeq(seq);
			Session s = o == null ? null : LatestPlay(o);
			return s == null ? Fail("1") : Out(R("flag", "0", "Group_NO", s.GroupNo));
		}

		/// <summary>
		/// Matches this player played or was challenged in, newest first, each showing the other side:
		/// its play (for a rematch), ListType 1 when this player scored more, else 0, and MatchIQ the
		/// margin.
		/// </summary>
		string MatchList(Player me)
		{
			var rows = new List<Dictionary<string, string>>();
			foreach (Match m in matches.AsEnumerable().Reverse().Where(m => m.Seq == me.Seq || m.OppSeq == me.Seq).Take(20))
			{
				bool challenger = m.Seq == me.Seq;
				Player o = BySeq(challenger ? m.OppSeq : m.Seq);
				if (o == null) continue;
				string theirs = challenger ? m.OppGroup : m.Group;
				int margin = Score(challenger ? m.Group : m.OppGroup) - Score(theirs);
				rows.Add(R("flag", "0", "ListType", margin > 0 ? 1 : 0, "Seq", o.Seq, "uCountry", o.Country, "PicURL", o.PicURL,
					"UserNick", o.Nick, "IQ", o.IQ, "MatchIQ", margin, "Group_NO", theirs, "Regdate", m.Regdate));
			}
			return Out(rows);
		}

		#endregion

		#region Stars, items, coupons

		string Share(Player p, int code)
		{
			if (code < 1 || code > 6) return Fail("1");
			if (!p.Claimed.Add("share" + code + " " + Today())) return Fail("2");
			p.Star += ShareStars;
			return Out(R("flag", "0"));
		}

		/// <summary>Rank achievements pay once, the invite once a day, the practice video each time.</summary>
		string Reward(Player p, string code)
		{
			int stars;
			string key = code;
			switch (code)
			{
				case "AchiveRank1": stars = 100; break;
				case "AchiveRank2": stars = 50; break;
				case "AchiveRank3": stars = 30; break;
				case "FABOOKINVITE": stars = 10; key = code + " " + Today(); break;
				case "exerVAD1": stars = 5; key = null; break;
				default: return Out(R("flag", "1", "ReturnValue", "1", "CouponOn", "0"));
			}
			if (key != null && !p.Claimed.Add(key)) return Out(R("flag", "1", "ReturnValue", "2", "CouponOn", "0"));
			p.Star += stars;
			return Out(R("flag", "0", "CouponOn", WonCoupon(p)));
		}

		/// <summary>CouponOn of a successful reward or result answer: the COUPON_ON kind, won once and put in the player's coupons; else "0".</summary>
		string WonCoupon(Player p)
		{
			if (couponOn == 0 || !p.Claimed.Add("coupon " + couponOn)) return "0";
			p.Coupons.Add(new[] { couponOn.ToString(CultureInfo.InvariantCulture), "C" + p.Seq + "-W" + couponOn });
			return couponOn.ToString(CultureInfo.InvariantCulture);
		}

		IEnumerable<Item> ActiveItems(Player p)
		{
			return p.Items.Values.Where(i => i.Count > 0 && i.Finish >= DateTime.Now).OrderBy(i => i.Code);
		}

		List<Dictionary<string, string>> ItemRows(Player p)
		{
			p.Shield = ActiveItems(p).Where(i => i.Code >= 100 && i.Code < 200).OrderByDescending(i => i.Count).Select(i => i.Code).FirstOrDefault();
			return ActiveItems(p).Select(i => R("flag", "0", "itemCode", i.Code, "FinishDate", i.Finish.ToString(TimeFormat, CultureInfo.InvariantCulture),
				"nCnt", i.Count, "IQ", Items[i.Code].IQ, "EXP", Items[i.Code].Exp, "STAR", 0)).ToList();
		}

		/// <summary>Once a day, offers the first item the player does not hold.</summary>
		string StoreOffer(Player p)
		{
			int code = Items.Keys.FirstOrDefault(c => !ActiveItems(p).Any(i => i.Code == c));
			if (code == 0 || p.LastOffer == Today()) return Out(R("flag", "1", "ItemKey", "0"));
			p.LastOffer = Today();
			return Out(R("flag", "0", "ItemKey", code));
		}

		/// <summary>t051 pays in stars (110 when short), t053 was paid in the store; both answer the item list.</summary>
		string Buy(Player p, int code, bool withStars)
		{
			ItemDef def;
			if (!Items.TryGetValue(code, out def)) return Out(new[] { R("flag", "1", "ReturnValue", "102") });
			if (withStars)
			{
				if (p.Star < def.Price) return Out(new[] { R("flag", "1", "ReturnValue", "110") });
				p.Star -= def.Price;
			}
			Item it;
			if (!p.Items.TryGetValue(code, out it) || it.Count <= 0 || it.Finish < DateTime.Now)
				p.Items[code] = it = new Item { Code = code, Finish = DateTime.Now };
			it.Count += def.Count;
			it.Finish = it.Finish.AddDays(def.Days);
			return Out(ItemRows(p));
		}

		/// <summary>Opens one star box (item 200).</summary>
		string StarBox(Player p)
		{
			Item it = ActiveItems(p).FirstOrDefault(i => i.Code == 200);
			if (it == null) return Out(R("flag", "1", "ReturnValue", "1", "Star", "0"));
			it.Count--;
			p.Star += StarBoxStars;
			return Out(R("flag", "0", "Star", StarBoxStars));
		}

		/// <summary>A code of GIFT_CODES pays its stars once per player; "1" is no such code, "3" one used already.</summary>
		string GiftCode(Player p, string code)
		{
			int stars;
			if (!giftCodes.TryGetValue(code, out stars)) return Out(R("flag", "1", "ReturnValue", "1", "Star", "0"));
			if (!p.Claimed.Add("gift " + code)) return Out(R("flag", "1", "ReturnValue", "3", "Star", "0"));
			p.Star += stars;
			return Out(R("flag", "0", "ReturnValue", "0", "Star", stars));
		}

		static string[] Coupon(Player p, string key) { return p.Coupons.FirstOrDefault(c => c[1] == key); }

		string DeleteCoupon(Player p, string key)
		{
			string[] c = Coupon(p, key);
			if (c == null) return Fail("1");
			p.Coupons.Remove(c);
			return Out(R("flag", "0", "ReturnValue", "0"));
		}

		#endregion
	}
}
