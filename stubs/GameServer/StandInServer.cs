// Stands in for the game's HTTP server (POST /ff/<name>.php): one player kept in memory, replies as the game parses them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class StandInServer
	{
		const int FRIEND_ID = 10002, GEAR_KINDS = 12, ATTRIBUTE_KINDS = 9, MAX_CELLS = 60, LEVEL_ENERGY = 5, LEVEL_EXP = 1000;
		const int GEAR_SLOTS = 4;
		const string FRIEND_NAME = "Rival", NO_PURCHASE = "F|Purchases are not credited here";
		static readonly string[] ITEMS = { "Magnet", "SlowdownItems", "Rush", "PowerStar", "DoubleCoins", "DoublePoints", "Lightning", "Fireball" };

		class Player
		{
			public string Id = "10001";
			public int Coins = 5000, Diamonds = 100, Energy = 30, EnergyTime, CheckinDays, CheckinDay = -1, Cells = 30, Exchanges, ExchangeDay;
			public int[] AdTimes = new int[5], Tut = new int[7], Exp = new int[2];
			public int[] Items = new int[ITEMS.Length];
			public List<JsonData> Bag = new List<JsonData>();
			public JsonData Skills;
			public JsonData[] Worn = new JsonData[2 * GEAR_SLOTS];	// by fairy and slot: the worn gear, kept in the bag
			public HashSet<int> Friends = new HashSet<int>(), Incoming = new HashSet<int> { FRIEND_ID }, MailsTaken = new HashSet<int>();
		}

		readonly JsonData m_table;
		readonly string m_tableJson;
		readonly Random m_rnd = new Random(7);
		HttpListener m_listener;
		Player m_p;
		Dictionary<string, string> m_f;
		readonly Dictionary<string, Func<string>> m_ops;

		public string Url { get; private set; }

		public StandInServer()
		{
			using (StreamReader r = new StreamReader(typeof(StandInServer).Assembly.GetManifestResourceStream("GameServer.table.json")))
				m_tableJson = r.ReadToEnd().Trim();
			m_table = JsonMapper.ToObject(m_tableJson);
			m_p = newPlayer();
			m_ops = ops();
		}

		public void Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(Url + "/");
			m_listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			m_listener.Close();
		}

		void serve()
		{
			while (true) {
				HttpListenerContext c;
				try { c = m_listener.GetContext(); } catch (Exception) { return; }
				string path = c.Request.Url.AbsolutePath, reply = null;
				if (c.Request.HttpMethod == "POST" && path.StartsWith("/ff/") && path.EndsWith(".php")) {
					string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
					m_f = parseForm(body);
					try { reply = handle(path.Substring(4, path.Length - 8)); } catch (Exception e) { reply = "F|" + e.Message; }
				}
				byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
				c.Response.StatusCode = reply == null ? 404 : 200;
				c.Response.ContentType = "text/plain; charset=utf-8";
				try {
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				} catch (Exception) {
				}
			}
		}

		static Dictionary<string, string> parseForm(string body)
		{
			Dictionary<string, string> f = new Dictionary<string, string>();
			foreach (string pair in body.Split('&')) {
				int e = pair.IndexOf('=');
				if (e > 0)
					f[WebUtility.UrlDecode(pair.Substring(0, e))] = WebUtility.UrlDecode(pair.Substring(e + 1));
			}
			return f;
		}

		string S(string key) { string v; return m_f.TryGetValue(key, out v) ? v : ""; }
		int I(string key) { int v; return int.TryParse(S(key), out v) ? v : -1; }
		int D(string key) { return (int)m_table[key]; }
		static string md5(string s) { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }
		static int now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		static int today() { return now() / 86400; }
		JsonData item(int i) { return i >= 0 && i < m_p.Bag.Count ? m_p.Bag[i] : null; }
		static JsonData list() { JsonData a = new JsonData(); a.SetJsonType(JsonType.Array); return a; }
		static JsonData special(int gid) { JsonData s = new JsonData(); s["type"] = 1; s["gid"] = gid; return s; }

		string handle(string name)
		{
			switch (name) {
			case "api_signup":
				if (S("checksum") != md5("signup" + "YOUR_RECORD_SEED"))
					return "F|Bad checksum";
				// Sign-up replaces the only player kept, so everything the earlier player had is
				// lost.
				m_p = newPlayer();
				return "S|-|" + m_p.Id + "|" + inventory() + "|{}|" + now() + "|" + m_p.Energy + "|" + m_p.EnergyTime + "|" + (now() + 3600) + "||"
					+ m_tableJson + "|" + m_p.Skills.ToJson() + "|" + tutorial() + "|" + session();
			case "api_server_time": return "S|" + now();
			// Purchase verifications always fail, so nothing bought is ever credited, whatever the
			// receipt.
			case "test_iap": case "api_iab_googleplay_verify": case "api_iap_appstore_verify": return NO_PURCHASE;
			}
			Func<string> op;
			if (!m_ops.TryGetValue(name, out op))
				return null;
			return S("userid") == m_p.Id ? op() : "F|No such player";
		}

		Dictionary<string, Func<string>> ops()
		{
			return new Dictionary<string, Func<string>> {
				{ "api_signin", signin }, { "api_coin_exchange", coinExchange }, { "api_checkin", checkin }, { "api_incentive_ads", incentiveAds },
				{ "api_level_start", levelStart }, { "api_buy_energy", buyEnergy }, { "api_friend_search", friendSearch }, { "api_friend_req", friendReq },
				{ "api_level_end", levelEnd }, { "api_buy_consumable", buyConsumable },
				{ "api_get_mail_notice", () => I("id") == 2 ? "S|Welcome|Welcome, pilot! Take these coins for your first flights.|0|500" : "F|No such notice" },
				{ "api_accept_reward", () => acceptReward(1, 10, 0) }, { "api_accept_notice_reward", () => acceptReward(2, 0, 500) },
				{ "api_buy_bag_cell", buyBagCell }, { "api_bag", () => "S|" + m_p.Cells + "|" + bagJson() }, { "api_tutorial_set", tutorialSet },
				{ "api_gear_enchant", gearEnchant }, { "api_gear_fuse", gearFuse }, { "api_gear_wash", gearWash }, { "api_gear_drill", gearDrill },
				{ "api_skill_upgrade", skillUpgrade }, { "api_gear_wear", gearWear },
				{ "api_gem_composite", gemComposite }, { "api_gem_inlay", gemInlay }, { "api_gem_teardown", gemTeardown },
				{ "api_sell_item", sellItem }, { "api_use_item", useItem }
			};
		}

		string signin()
		{
			settleEnergy();
			return "S|-|" + m_p.Id + "|" + inventory() + "|{}|" + now() + "||" + m_p.Energy + "|" + m_p.EnergyTime + "|" + (now() + 3600) + "||"
				+ (m_p.CheckinDay != today() ? 1 : 0) + "|" + attributes() + "|" + m_tableJson + "|" + m_p.Skills.ToJson() + "|" + tutorial() + "||"
				+ session() + "|1|" + m_p.CheckinDays + "|" + string.Join("|", m_p.AdTimes) + "|" + 0xC4;
		}

		string friendSearch()
		{
			return S("key") == FRIEND_ID.ToString() || S("key").Equals(FRIEND_NAME, StringComparison.OrdinalIgnoreCase) ? "S|" + FRIEND_ID + "|" + FRIEND_NAME : "F";
		}

		string tutorialSet()
		{
			if (I("tut") < 0 || I("tut") >= m_p.Tut.Length)
				return "F|No such chapter";
			m_p.Tut[I("tut")] = 1;
			return "S";
		}

		Player newPlayer()
		{
			Player p = new Player();
			p.EnergyTime = now();
			p.Skills = JsonMapper.ToObject("{\"0\":[1,0,0,0,0,0],\"1\":[1,0,0,0,0,0]}");
			for (int i = 0; i < 8; i++)
				p.Bag.Add(newGear(1, i == 0 ? 3 : 1 + i % 2, i == 0 ? 2 : 0));
			for (int i = 0; i < 6; i++)
				p.Bag.Add(special(14));
			foreach (int gid in new int[] { 15, 1, 6, 9 })
				p.Bag.Add(special(gid));
			p.Bag.Add(newGear(1, 5, 0));
			return p;
		}

		JsonData newGear(int lv, int qa, int holes)
		{
			JsonData g = new JsonData();
			g["type"] = 0; g["gid"] = m_rnd.Next(1, GEAR_KINDS + 1); g["qa"] = qa; g["lv"] = lv; g["exp"] = 0; g["fl"] = 0; g["h"] = holes;
			for (int i = 0; i < qa; i++)
				rollAttribute(g, i);
			for (int i = 0; i < 5; i++)
				g["m" + i] = 0;
			return g;
		}

		void rollAttribute(JsonData g, int i)
		{
			g["a" + i] = m_rnd.Next(ATTRIBUTE_KINDS);
			g["v" + i] = Math.Round((int)g["lv"] * (1 + m_rnd.NextDouble()) * (int)g["qa"] + 1, 1);
		}

		string inventory()
		{
			string s = "{\"Coins\":" + m_p.Coins + ",\"Diamonds\":" + m_p.Diamonds;
			for (int i = 0; i < ITEMS.Length; i++)
				s += ",\"" + ITEMS[i] + "\":" + m_p.Items[i];
			return s + "}";
		}

		string attributes()
		{
			JsonData a = JsonMapper.ToObject("{\"lv\":[],\"fa\":[],\"en\":[],\"wr\":[]}");
			for (int f = 0; f < m_p.Exp.Length; f++) {
				int exp = m_p.Exp[f];
				JsonData fa = list(), en = list(), wr = list();
				for (int k = 0; k < 14; k++)
					fa.Add(k == 0 ? 2.0 * (exp / LEVEL_EXP) : 0.0);
				for (int k = 0; k < 5; k++)
					en.Add(0);
				for (int s = 0; s < GEAR_SLOTS; s++)
					wr.Add(wear(m_p.Worn[f * GEAR_SLOTS + s], fa, en));
				a["lv"].Add(1 + exp / LEVEL_EXP);
				a["fa"].Add(fa);
				a["en"].Add(en);
				a["wr"].Add(wr);
			}
			return a.ToJson();
		}

		// Adds a worn gear's attribute values and enchant levels to the fairy's; its bag index, -1 for none
		int wear(JsonData g, JsonData fa, JsonData en)
		{
			int idx = m_p.Bag.FindIndex(o => ReferenceEquals(o, g));
			for (int i = 0; idx >= 0 && i < (int)g["qa"]; i++)
				fa[(int)g["a" + i]] = (double)fa[(int)g["a" + i]] + (double)g["v" + i];
			for (int k = 0; idx >= 0 && k < 5; k++)
				en[k] = (int)en[k] + (int)g["m" + k];
			return idx;
		}

		string tutorial() { JsonData t = new JsonData(); for (int i = 0; i < m_p.Tut.Length; i++) t["t" + i] = m_p.Tut[i]; return t.ToJson(); }
		string session() { return m_rnd.Next().ToString("x8"); }
		string bagJson() { JsonData a = list(); foreach (JsonData o in m_p.Bag) a.Add(o); return a.ToJson(); }

		void settleEnergy()
		{
			int max = D("engy_max"), per = D("engy_p_t"), n = (now() - m_p.EnergyTime) / per;
			if (m_p.Energy >= max)
				m_p.EnergyTime = now();
			else if (n > 0) {
				m_p.Energy = Math.Min(max, m_p.Energy + n);
				m_p.EnergyTime = m_p.Energy >= max ? now() : m_p.EnergyTime + n * per;
			}
		}

		int exchangeCost() { return Math.Min(50, 10 * (m_p.Exchanges + 1)); }

		string coinExchange()
		{
			if (m_p.ExchangeDay != today()) {
				m_p.ExchangeDay = today();
				m_p.Exchanges = 0;
			}
			int cost = exchangeCost();
			if (I("op") == 0)
				return "S|" + cost;
			if (m_p.Diamonds < cost)
				return "F|Not enough diamonds";
			int lucky = m_p.Exchanges % 5 == 4 ? 2 : 1;
			m_p.Diamonds -= cost;
			m_p.Coins += D("c_e_c") * lucky;
			m_p.Exchanges++;
			return "S|" + m_p.Diamonds + "|" + m_p.Coins + "|" + lucky + "|" + cost + "|" + exchangeCost();
		}

		string checkin()
		{
			if (m_p.CheckinDay == today())
				return "F|Already checked in today";
			m_p.CheckinDay = today();
			m_p.CheckinDays = m_p.CheckinDays % 7 + 1;
			m_p.Coins += D("da_ch_" + m_p.CheckinDays + "_c");
			m_p.Diamonds += D("da_ch_" + m_p.CheckinDays + "_d");
			return "S|" + m_p.Coins + "|" + m_p.Diamonds + "|" + m_p.CheckinDays;
		}

		string incentiveAds()
		{
			int p = I("purpose");
			if (p < 1 || p > 5)
				return "F|No such reward";
			if (now() < m_p.AdTimes[p - 1] + D("ad_reward_cd_" + p))
				return "F|This reward is cooling down";
			m_p.AdTimes[p - 1] = now();
			m_p.Coins += D("ad_reward_" + p);
			return "S|" + m_p.Coins + "|" + m_p.Diamonds;
		}

		string levelStart()
		{
			settleEnergy();
			bool tut = I("is_tut") == 1;
			if (!tut && m_p.Energy < LEVEL_ENERGY)
				return "S|0|" + m_p.Energy + "|" + m_p.EnergyTime;
			if (!tut) {
				if (m_p.Energy >= D("engy_max"))
					m_p.EnergyTime = now();
				m_p.Energy -= LEVEL_ENERGY;
			}
			JsonData specials = list(), gears = list();
			int lv = Math.Max(1, I("fairy_level"));
			for (int i = 0; i < 6 && m_p.Bag.Count < m_p.Cells; i++) {
				int r = m_rnd.Next(100) + Math.Max(0, I("advanced_gear_drop"));
				JsonData o = i < 4 ? special(m_rnd.Next(1, 18)) : newGear(lv, r < 50 ? 1 : r < 80 ? 2 : r < 93 ? 3 : r < 99 ? 4 : 5, 0);
				m_p.Bag.Add(o);
				JsonData drop = JsonMapper.ToObject(o.ToJson());
				if (i == 3 || i == 5)
					drop["bd"] = 1;
				(i < 4 ? specials : gears).Add(drop);
			}
			return "S|1|" + m_p.Energy + "|" + m_p.EnergyTime + "|" + specials.ToJson() + "|" + gears.ToJson();
		}

		string levelEnd()
		{
			int fairy = I("fairy"), coins = I("coins"), exp = I("exp");
			if (fairy < 0 || fairy >= m_p.Exp.Length || coins < 0 || exp < 0)
				return "F|Bad play result";
			int lv = m_p.Exp[fairy] / LEVEL_EXP;
			m_p.Coins += coins;
			m_p.Exp[fairy] += exp;
			for (int i = 0; i < ITEMS.Length; i++)
				m_p.Items[i] = Math.Clamp(I(ITEMS[i]), 0, m_p.Items[i]);
			return "S|" + m_p.Coins + "|" + (m_p.Exp[fairy] / LEVEL_EXP > lv ? 1 : 0) + "|" + attributes();
		}

		string buyConsumable()
		{
			int id = I("item");
			if (id < 0 || id >= ITEMS.Length)
				return "F|No such item";
			if (I("is_tut") != 1 && !pay(D("cons_c_" + id), 0))
				return "F|Not enough coins";
			m_p.Items[id]++;
			return "S|" + m_p.Coins + "|" + m_p.Items[id];
		}

		string buyEnergy()
		{
			int t = I("tier") + 1;
			if (t < 1 || t > 3)
				return "F|" + m_p.Diamonds;
			settleEnergy();
			if (m_p.Diamonds < D("engy_c_" + t))
				return "F|" + m_p.Diamonds;
			m_p.Diamonds -= D("engy_c_" + t);
			m_p.Energy += D("engy_" + t);
			return "S|" + m_p.Diamonds + "|" + m_p.Energy + "|" + m_p.EnergyTime;
		}

		string friendReq()
		{
			int id = I("friend_id"), op = I("op");
			if (id != FRIEND_ID)
				return "F";
			if (op == 1) {
				if (m_p.Friends.Contains(id))
					return "A";
				if (m_p.Incoming.Remove(id))
					m_p.Friends.Add(id);
			} else if (op == 2 || op == 3)
				m_p.Incoming.Remove(id);
			return "S";
		}

		string acceptReward(int mail, int diamonds, int coins)
		{
			if (I("notice_id") != mail)
				return "F|No such mail";
			if (!m_p.MailsTaken.Add(mail))
				return "F|This reward has been taken";
			m_p.Diamonds += diamonds;
			m_p.Coins += coins;
			return "S|" + m_p.Diamonds + (mail == 2 ? "|" + m_p.Coins : "");
		}

		string skillUpgrade()
		{
			JsonData levels = m_p.Skills.ContainsKey(S("fairy")) ? m_p.Skills[S("fairy")] : null;
			int skill = I("skill");
			if (levels == null || skill < 0 || skill >= levels.Count)
				return "F|No such skill";
			int lv = (int)levels[skill];
			if (!m_table.ContainsKey("sk_c_" + (lv + 1)))
				return "F|This skill is at its highest level";
			if (I("is_tut") != 1 && !pay(D("sk_c_" + (lv + 1)), 0))
				return "F|Not enough coins";
			levels[skill] = lv + 1;
			m_p.Skills[S("fairy")] = levels;	// drops the record's cached JSON text
			return "S|" + m_p.Coins + "|" + m_p.Skills.ToJson();
		}

		string gearWear()
		{
			JsonData g = item(I("idx"));
			int fairy = I("fairy"), slot = I("slot");
			if (g == null || (int)g["type"] == 1 || fairy < 0 || fairy >= m_p.Exp.Length || slot < 0 || slot >= GEAR_SLOTS)
				return "F|No such gear or slot";
			for (int i = 0; i < m_p.Worn.Length; i++)
				if (ReferenceEquals(m_p.Worn[i], g))
					m_p.Worn[i] = null;
			m_p.Worn[fairy * GEAR_SLOTS + slot] = g;
			return "S|" + attributes();
		}

		string buyBagCell()
		{
			if (m_p.Cells >= MAX_CELLS)
				return "F|The bag can't grow any more";
			if (m_p.Coins < D("b_c_c"))
				return "F|Not enough coins";
			m_p.Coins -= D("b_c_c");
			m_p.Cells++;
			return "S";
		}

		JsonData gear()
		{
			JsonData g = I("is_wearing") == 1 ? null : item(I("idx"));
			if (g == null || (int)g["type"] == 1)
				throw new Exception("No such gear");
			return g;
		}

		bool pay(int coins, int diamonds)
		{
			if (m_p.Coins < coins || m_p.Diamonds < diamonds)
				return false;
			m_p.Coins -= coins;
			m_p.Diamonds -= diamonds;
			return true;
		}

		string gearEnchant()
		{
			JsonData g = gear();
			int e = I("enchant");
			if (e < 0 || e > 4)
				return "F|No such enchantment";
			int lv = g.ContainsKey("m" + e) ? (int)g["m" + e] : 0;
			if (lv >= 3)
				return "F|This enchantment is at its highest level";
			if (I("is_tut") != 1 && !pay(lv * lv * (int)g["qa"] * D("e_c_p1") + D("e_c_p2"), 0))
				return "F|Not enough coins";
			g["m" + e] = lv + 1;
			return "S";
		}

		string gearFuse()
		{
			JsonData g = gear();
			List<int> inputs = new List<int>();
			for (int i = 1; i <= 6; i++)
				if (item(I("idx" + i)) != null && (int)item(I("idx" + i))["type"] != 1 && item(I("idx" + i)) != g && !inputs.Contains(I("idx" + i)))
					inputs.Add(I("idx" + i));
			int fl = (int)g["fl"], qa = (int)g["qa"], max = D("max_fuse_lv");
			if (inputs.Count != 6 || fl >= max)
				return "F|1";
			if (I("is_tut") != 1 && !pay(fl == 0 ? D("f_c_p2") : fl * fl * qa * D("f_c_p1") + D("f_c_p2"), 0))
				return "F|0";
			int exp = (int)g["exp"], levelUp = 0;
			foreach (int i in inputs) {
				JsonData o = item(i);
				exp += D("f_a_f") * (int)o["qa"] * (int)o["lv"] + (int)o["fl"] * (int)o["lv"];
			}
			for (int need = D("f_e_p2"); fl < max && exp >= need; need = fl * fl * qa * D("f_e_p1") + D("f_e_p2")) {
				exp -= need;
				fl++;
				levelUp = 1;
			}
			g["exp"] = exp;
			g["fl"] = fl;
			inputs.Sort();
			for (int i = inputs.Count - 1; i >= 0; i--)
				m_p.Bag.RemoveAt(inputs[i]);
			return "S|" + levelUp + "|" + exp + "|" + fl + "|1";
		}

		string gearWash()
		{
			JsonData g = gear();
			int qa = (int)g["qa"], locks = I("locks");
			HashSet<int> locked = new HashSet<int>();
			if (locks > 0)
				locked.Add(I("lock1") + 1);
			if (locks > 1)
				locked.Add(I("lock2") + 1);
			if (qa - 1 - locked.Count < 2)
				return "F|Too many attributes are locked";
			if (locks > 0 ? !pay(0, D("w_d")) : I("is_tut") != 1 && !pay(D("w_c"), 0))
				return "F|Not enough " + (locks > 0 ? "diamonds" : "coins");
			for (int i = 1; i < qa; i++)
				if (!locked.Contains(i))
					rollAttribute(g, i);
			return "S|" + g.ToJson();
		}

		string gearDrill()
		{
			JsonData g = gear();
			int h = g.ContainsKey("h") ? (int)g["h"] : 0;
			if (h >= 4)
				return "F|This gear has all its holes";
			if (!pay(0, D("drill_d")))
				return "F|Not enough diamonds";
			g["h"] = h + 1;
			return "S|" + (h + 1);
		}

		int gemCount(JsonData g)
		{
			int n = 0;
			while (n < 4 && g.ContainsKey("g" + n))
				n++;
			return n;
		}

		bool isGem(JsonData o) { return o != null && (int)o["type"] == 1 && (int)o["gid"] >= 14; }

		string gemComposite()
		{
			List<int> idx = new List<int>();
			for (int i = 1; i <= D("g_c_a"); i++)
				idx.Add(I("gem_idx" + i));
			int gid = isGem(item(idx[0])) ? (int)item(idx[0])["gid"] : 0;
			foreach (int i in idx)
				if (!isGem(item(i)) || (int)item(i)["gid"] != gid || idx.IndexOf(i) != idx.LastIndexOf(i))
					return "F|These gems can't be composited";
			if (gid >= 30)
				return "F|This gem is at its highest quality";
			if (I("is_tut") != 1 && !pay(D("g_c_c_" + D("s_qa_" + gid)), 0))
				return "F|Not enough coins";
			idx.Sort();
			for (int i = idx.Count - 1; i >= 0; i--)
				m_p.Bag.RemoveAt(idx[i]);
			m_p.Bag.Add(special(gid + 4));
			return "S";
		}

		string gemInlay()
		{
			JsonData g = gear(), gem = item(I("gem_idx"));
			int slot = I("slot"), n = gemCount(g);
			if (!isGem(gem))
				return "F|That is not a gem";
			if (slot < 0 || slot >= (g.ContainsKey("h") ? (int)g["h"] : 0) || slot > n)
				return "F|Inlay the holes in order";
			int gid = (int)gem["gid"];
			if (slot < n)
				gem["gid"] = g["g" + slot];
			else
				m_p.Bag.RemoveAt(I("gem_idx"));
			g["g" + slot] = gid;
			return "S|" + gid;
		}

		string gemTeardown()
		{
			JsonData g = gear();
			int n = gemCount(g);
			if (n == 0)
				return "F|This gear holds no gems";
			if (m_p.Bag.Count + n > m_p.Cells)
				return "F|The bag is full";
			for (int i = 0; i < n; i++) {
				m_p.Bag.Add(special((int)g["g" + i]));
				((IDictionary)g).Remove("g" + i);
			}
			return "S";
		}

		string sellItem()
		{
			JsonData o = item(I("index"));
			int id = I("param");
			if (I("is_gear") == 1 || o == null || (int)o["type"] != 1 || (int)o["gid"] != id || !m_table.ContainsKey("s_cost_" + id))
				return "F";
			m_p.Bag.RemoveAt(I("index"));
			m_p.Coins += D("s_cost_" + id);
			return "S|" + m_p.Coins;
		}

		string useItem()
		{
			JsonData o = item(I("index"));
			int id = I("param");
			if (o == null || (int)o["type"] != 1 || (int)o["gid"] != id || id < 6 || id > 12)
				return "F|This item can't be used";
			int value = D("i_u_" + id);
			if (id <= 8) {
				settleEnergy();
				m_p.Energy += value;
			} else if (I("fairy") == 0 || I("fairy") == 1)
				m_p.Exp[I("fairy")] += value;
			m_p.Bag.RemoveAt(I("index"));
			return "S|" + value;
		}
	}
}
