// Stands in for the game's master data on the server side: the sql bundle (master.sql, one SQL
// statement a line, run by the game line by line) and the rows its INSERT lines hold, read here
// so that the server's answers (units given, gacha, sell points, ...) agree with the bundle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace ServerStandIn
{
	public sealed class Master
	{
		public const string BundleFile = "master.unity3d";
		/// <summary>file_name in the download list, joined to the CDN base ".../sp/app/app_prod2" as it is.</summary>
		public const string BundleName = "/Sql/" + BundleFile;
		public const int BundleVersion = 1;

		static byte[] s_bytes;

		readonly Dictionary<string, List<Dictionary<string, string>>> m_tables = new Dictionary<string, List<Dictionary<string, string>>>();

		/// <summary>The bundle's bytes: master.sql as shipped.</summary>
		public static byte[] Bytes()
		{
			if (s_bytes == null) {
				using (Stream s = typeof(Master).Assembly.GetManifestResourceStream("master.sql"))
				using (MemoryStream m = new MemoryStream()) {
					s.CopyTo(m);
					s_bytes = m.ToArray();
				}
			}
			return s_bytes;
		}

		public static uint Crc32()
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Bytes()) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		/// <summary>The UI atlases the game's scenes load (SUJDefinition.UsingAtlasList and UsingAtlasListPart).</summary>
		static readonly string[] TextureUI = {
			"Gacha", "Invite", "Home", "Help", "Ranking", "Quest", "ItemIcon", "ItemList", "dungeon", "Dn_card",
			"Dn_cutin_normal", "Dn_cutin_event", "D_icon", "Friend", "Mission", "Party_command", "Training_effect",
			"Training", "Dekirumon", "Login", "Startdash"
		};

		/// <summary>
		/// The art bundles of this content, by the names the game looks them up with in t_member_downloads
		/// (SOCAssetBundleManager and SUJAtlasCacheManager.GetAssetBundleName): the UI atlases, and the
		/// pictures of each unit, equipment, monster, dungeon, raid boss, campaign and gacha of the master data.
		/// The server serves them as empty files (art is a blank placeholder).
		/// </summary>
		public List<string> ArtBundles()
		{
			List<string> names = new List<string>();
			foreach (string n in TextureUI) names.Add("TextureUI/" + n);
			foreach (Dictionary<string, string> r in Rows("m_units")) {
				long id = Int(r, "id");
				names.Add(string.Format("UnitFace/uf{0:D4}", id / 10));
				names.Add(string.Format("Unit/ut{0:D4}", id));
			}
			foreach (Dictionary<string, string> r in Rows("m_equips")) {
				long id = Int(r, "id");
				names.Add(string.Format("EquipList/el{0:D4}", id / 10));
				names.Add(string.Format("Equip/eq{0:D4}", id));
			}
			foreach (Dictionary<string, string> r in Rows("m_monsters")) names.Add(string.Format("Monster/ms{0:D4}", Int(r, "id")));
			foreach (Dictionary<string, string> r in Rows("m_dungeons")) names.Add(string.Format("DungeonBG/bg{0:D4}", Int(r, "id")));
			// A raid boss of each request event: its quest icon (ten to an atlas) and its picture.
			foreach (string table in new string[] { "m_request_bosses", "m_e_gorgeous_request_bosses", "m_e_quest_2_request_bosses" }) {
				foreach (Dictionary<string, string> r in Rows(table)) {
					names.Add(string.Format("QuestIcon/qi{0:D4}", Int(r, "id") / 10));
					names.Add(string.Format("GuildBoss/gb{0:D4}", Int(r, "id")));
				}
			}
			// A day dungeon's background goes by its map id, 1000 on (DungeonSelect.setStagePanel).
			foreach (Dictionary<string, string> r in Rows("m_day_dungeons")) names.Add(string.Format("DungeonBG/bg{0:D4}", 1000 + Int(r, "id")));
			foreach (Dictionary<string, string> r in Rows("m_campaigns")) {
				names.Add(string.Format("CampaignBanner/cb{0:D4}", Int(r, "id")));
				// An event gacha's banners (ScrollManager) are looked up by the campaign's id.
				if (Int(r, "type") == 5) names.Add(string.Format("UnitGachaBanner/ug{0:D4}", Int(r, "id")));
			}
			foreach (Dictionary<string, string> r in Rows("m_gachas")) {
				names.Add(string.Format("UnitGachaBanner/ug{0:D4}", Int(r, "id")));
				names.Add(string.Format("TextureUI/ug{0:D4}", Int(r, "id")));
			}
			List<string> bundles = new List<string>();
			foreach (string n in names) {
				string bundle = "/Assets/AssetBundles/Android/" + n + ".unity3d";
				if (!bundles.Contains(bundle)) bundles.Add(bundle);
			}
			return bundles;
		}

		public static Master Load()
		{
			Master master = new Master();
			foreach (string line in Encoding.UTF8.GetString(Bytes()).Split('\n')) master.Read(line.Trim());
			return master;
		}

		/// <summary>The rows of a master table, values as their SQL text.</summary>
		public List<Dictionary<string, string>> Rows(string table)
		{
			List<Dictionary<string, string>> rows;
			return m_tables.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		public Dictionary<string, string> Find(string table, long id)
		{
			foreach (Dictionary<string, string> row in Rows(table)) if (Int(row, "id") == id) return row;
			return null;
		}

		public static long Int(Dictionary<string, string> row, string column)
		{
			string v;
			if (row == null || !row.TryGetValue(column, out v)) return 0;
			double d;
			return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
		}

		// INSERT INTO table (col,...) VALUES (v,...);
		void Read(string sql)
		{
			if (!sql.StartsWith("INSERT INTO ", StringComparison.OrdinalIgnoreCase)) return;
			int pos = 12;
			int open = sql.IndexOf('(', pos);
			string table = sql.Substring(pos, open - pos).Trim();
			int close = sql.IndexOf(')', open);
			string[] columns = sql.Substring(open + 1, close - open - 1).Split(',');
			for (int i = 0; i < columns.Length; i++) columns[i] = columns[i].Trim();
			pos = sql.IndexOf("VALUES", close, StringComparison.OrdinalIgnoreCase) + 6;
			List<Dictionary<string, string>> rows;
			if (!m_tables.TryGetValue(table, out rows)) m_tables[table] = rows = new List<Dictionary<string, string>>();
			List<string> values = new List<string>();
			ReadTuple(sql, sql.IndexOf('(', pos) + 1, values);
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < columns.Length; i++) row[columns[i]] = values[i];
			rows.Add(row);
		}

		static void ReadTuple(string sql, int pos, List<string> values)
		{
			StringBuilder sb = new StringBuilder();
			bool quoted = false, wasQuoted = false;
			for (; pos < sql.Length; pos++) {
				char c = sql[pos];
				if (quoted) {
					if (c == '\'') {
						if (pos + 1 < sql.Length && sql[pos + 1] == '\'') { sb.Append('\''); pos++; }
						else quoted = false;
					} else sb.Append(c);
				} else if (c == '\'') {
					quoted = wasQuoted = true;
					sb.Clear();
				} else if (c == ',' || c == ')') {
					string v = sb.ToString().Trim();
					values.Add(wasQuoted ? sb.ToString() : v);
					sb.Clear();
					wasQuoted = false;
					if (c == ')') return;
				} else if (wasQuoted) {
					// spaces after a closing quote
				} else sb.Append(c);
			}
		}
	}
}
