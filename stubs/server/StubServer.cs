// Stand-in for ALL of the vendor's servers (activation, files, reporting), NOT the real thing.
// A small HTTP server on 127.0.0.1 written from the program's callers; the program's
// addresses are redirected here, so only path and query matter.
// Licensing always refuses; files come from a data folder; reporting is kept in memory,
// except the company databases, which are files in <data>/static/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Mono.Data.Sqlite;

public class StubServer
{
	class View { public long ts; public long v; public long s; }
	class User { public string lic; public string key; public string dept; }

	readonly int port;
	readonly string data;
	HttpListener listener;
	readonly object sync = new object();
	readonly Dictionary<string, User> users = new Dictionary<string, User>();
	readonly Dictionary<string, List<View>> views = new Dictionary<string, List<View>>();

	public StubServer(int port, string dataFolder)
	{
		this.port = port;
		data = dataFolder;
	}

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Thread t = new Thread(Loop);
		t.IsBackground = true;
		t.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Loop()
	{
		while (true) {
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		int code = 200;
		byte[] body;
		bool isFile = false;
		try {
			body = Route(ctx.Request, ref code, ref isFile);
		} catch (Exception e) {
			code = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
		}
		if (null == body) { code = 404; body = Encoding.UTF8.GetBytes("not found"); isFile = false; }
		try {
			ctx.Response.StatusCode = code;
			ctx.Response.ContentType = isFile ? "application/octet-stream" : "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		} catch { }
	}

	static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

	static bool Safe(string name)
	{
		return !string.IsNullOrEmpty(name) && name != ".." && name.IndexOfAny(new[] { '/', '\\' }) < 0;
	}

	static string First20(string s) { return s.Length > 20 ? s.Substring(0, 20) : s; }

	byte[] ReadFile(string path, ref bool isFile)
	{
		if (!File.Exists(path)) return null;
		isFile = true;
		return File.ReadAllBytes(path);
	}

	// returns null for 404
	byte[] Route(HttpListenerRequest req, ref int code, ref bool isFile)
	{
		string[] p = req.RawUrl.Split('?')[0].Split('/').Skip(1).Select(Uri.UnescapeDataString).ToArray();
		if (p.Any(s => s == ".." || s.Contains("/") || s.Contains("\\"))) return null;
		string path = "/" + string.Join("/", p);
		var q = req.QueryString;

		switch (path) {
		case "/public/register_email.php":
			return Text(null == q["pin"] ? "status:3" : "status:4");
		case "/public/register_lic.php":
			return Text("subscribe" == q["action"] ? "status:payment not received" : "status:licence not found");
		case "/public/departments.php": {
			string f = Path.Combine(data, "departments", q["input"] ?? "");
			return Safe(q["input"]) && File.Exists(f) ? File.ReadAllBytes(f) : Text("-");
		}
		case "/public/logo.php": {
			string lic = First20(q["lic"] ?? "");
			if (!Safe(lic)) return new byte[0];
			return ReadFile(Path.Combine(data, "logo", lic), ref isFile) ?? new byte[0];
		}
		case "/latest/windows.txt":
			string fl = Path.Combine(data, "latest", "windows.txt");
			return File.Exists(fl) ? File.ReadAllBytes(fl) : null;
		case "/REPORTING_ENDPOINT_PLACEHOLDER":
			return ReceiveDatabase(req, ref code);
		}

		if (p.Length == 3 && p[0] == "data" && p[1] == "3.5.1" && Safe(p[2]))
			return ReadFile(Path.Combine(data, "data", "3.5.1", p[2]), ref isFile);
		if (p.Length == 2 && p[0] == "static" && Safe(p[1]))
			return ReadFile(Path.Combine(data, "static", p[1]), ref isFile);
		if (p.Length == 5 && p[0] == "get_ref")
			return Text(GetRef(p[1], p[2], p[3], p[4]));
		if (p.Length == 2 && p[0] == "upload")
			return Text(Upload(p[1], req));
		if (p.Length == 6 && p[0] == "report" && p[1] == "usercount")
			return Text(UserCount(Select(p[2], long.Parse(p[3]), long.Parse(p[4]), p[5])));
		if (p.Length == 7 && p[0] == "report" && p[1] == "excount")
			return Text(ExCount(Select(p[2], long.Parse(p[3]), long.Parse(p[4]), p[6]), p[5]));
		return null;
	}

	string GetRef(string lic, string key, string userCode, string dept)
	{
		lock (sync) {
			users[userCode] = new User { lic = lic, key = key, dept = dept };
			List<View> list;
			long last = views.TryGetValue(userCode, out list) && list.Count > 0 ? list.Max(v => v.ts) : 0;
			return "OK " + last;
		}
	}

	string Upload(string userCode, HttpListenerRequest req)
	{
		string body;
		using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
		string json = HttpUtility.ParseQueryString(body)["data"] ?? "";
		var rx = new Regex(@"\{\s*""ts""\s*:\s*(-?\d+)\s*,\s*""v""\s*:\s*(-?\d+)\s*,\s*""s""\s*:\s*(-?\d+)\s*\}");
		lock (sync) {
			List<View> list;
			if (!views.TryGetValue(userCode, out list)) views[userCode] = list = new List<View>();
			foreach (Match m in rx.Matches(json)) {
				var v = new View { ts = long.Parse(m.Groups[1].Value), v = long.Parse(m.Groups[2].Value), s = long.Parse(m.Groups[3].Value) };
				if (!list.Any(o => o.ts == v.ts && o.v == v.v && o.s == v.s)) list.Add(v);
			}
		}
		return "OK";
	}

	// status 1 views with from < ts < to of the user codes of that licence (and department unless "-")
	List<KeyValuePair<string, View>> Select(string lic, long from, long to, string dept)
	{
		lock (sync) {
			return users.Where(u => u.Value.lic == lic && ("-" == dept || u.Value.dept == dept) && views.ContainsKey(u.Key))
				.SelectMany(u => views[u.Key].Where(v => v.s == 1 && from < v.ts && v.ts < to).Select(v => new KeyValuePair<string, View>(u.Key, v)))
				.ToList();
		}
	}

	static DateTime LocalDate(long ts) { return DateTimeOffset.FromUnixTimeSeconds(ts).LocalDateTime.Date; }

	static string UserCount(List<KeyValuePair<string, View>> sel)
	{
		int nUsers = sel.Select(x => x.Key).Distinct().Count();
		int nDays = sel.Select(x => LocalDate(x.Value.ts).ToString("yyyy-MM-dd")).Distinct().Count();
		return "OK:" + nUsers + ":" + sel.Count + ":" + nDays;
	}

	static string ExCount(List<KeyValuePair<string, View>> sel, string what)
	{
		if (sel.Count == 0) return "NO_DATA";
		return string.Join(",", sel.GroupBy(x => {
			DateTime d = LocalDate(x.Value.ts);
			if ("week" != what) return d.ToString("yyyy-MM-dd");
			int week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
			return d.ToString("yyyy-" + week);
		}).Select(g => g.Key + ":" + g.Count()));
	}

	static int IndexOf(byte[] hay, byte[] needle, int start)
	{
		for (int i = start; i <= hay.Length - needle.Length; i++) {
			int j = 0;
			while (j < needle.Length && hay[i + j] == needle[j]) j++;
			if (j == needle.Length) return i;
		}
		return -1;
	}

	// multipart/form-data with one file part "file" = the user's whole user2.db
	byte[] ReceiveDatabase(HttpListenerRequest req, ref int code)
	{
		Match mb = Regex.Match(req.ContentType ?? "", @"boundary=""?([^"";]+)""?");
		var ms = new MemoryStream();
		req.InputStream.CopyTo(ms);
		byte[] all = ms.ToArray();
		byte[] file = null;
		if (mb.Success) {
			byte[] delim = Encoding.ASCII.GetBytes("--" + mb.Groups[1].Value);
			byte[] crlf2 = Encoding.ASCII.GetBytes("\r\n\r\n");
			int pos = IndexOf(all, delim, 0);
			while (pos >= 0 && file == null) {
				int hEnd = IndexOf(all, crlf2, pos);
				if (hEnd < 0) break;
				int next = IndexOf(all, Encoding.ASCII.GetBytes("\r\n--" + mb.Groups[1].Value), hEnd);
				if (next < 0) break;
				string head = Encoding.UTF8.GetString(all, pos, hEnd - pos);
				if (Regex.IsMatch(head, @"name=""?file""?(;|\s|$)"))
					file = all.Skip(hEnd + 4).Take(next - hEnd - 4).ToArray();
				pos = next + 2;
			}
		}
		if (null == file) { code = 400; return Text("no file"); }

		string tmp = Path.GetTempFileName();
		try {
			File.WriteAllBytes(tmp, file);
			string lic, key;
			var rows = new List<object[]>();
			using (var c = new SqliteConnection("Data Source=" + tmp)) {
				c.Open();
				using (var cmd = new SqliteCommand("select lic, userkey from tbl_settings limit 1", c))
				using (var r = cmd.ExecuteReader()) {
					if (!r.Read()) { code = 400; return Text("no settings"); }
					lic = Convert.ToString(r[0]);
					key = Convert.ToString(r[1]);
				}
				using (var cmd = new SqliteCommand("select timestamp, video, status from tbl_views", c))
				using (var r = cmd.ExecuteReader())
					while (r.Read()) rows.Add(new[] { r[0], r[1], r[2] });
			}
			if (lic.Length < 20 || !Safe(lic.Substring(0, 20))) { code = 400; return Text("no licence"); }
			Directory.CreateDirectory(Path.Combine(data, "static"));
			lock (sync)
			using (var c = new SqliteConnection("Data Source=" + Path.Combine(data, "static", lic.Substring(0, 20) + ".db"))) {
				c.Open();
				using (var tr = c.BeginTransaction()) {
					new SqliteCommand("create table if not exists tbl_views(timestamp INTEGER, video INTEGER, status INTEGER, userkey)", c, tr).ExecuteNonQuery();
					var del = new SqliteCommand("delete from tbl_views where userkey=@k", c, tr);
					del.Parameters.AddWithValue("@k", key);
					del.ExecuteNonQuery();
					foreach (var row in rows) {
						var ins = new SqliteCommand("insert into tbl_views(timestamp, video, status, userkey) values(@t, @v, @s, @k)", c, tr);
						ins.Parameters.AddWithValue("@t", row[0]);
						ins.Parameters.AddWithValue("@v", row[1]);
						ins.Parameters.AddWithValue("@s", row[2]);
						ins.Parameters.AddWithValue("@k", key);
						ins.ExecuteNonQuery();
					}
					tr.Commit();
				}
			}
			return Text("OK");
		} finally {
			SqliteConnection.ClearAllPools();
			File.Delete(tmp);
		}
	}
}
