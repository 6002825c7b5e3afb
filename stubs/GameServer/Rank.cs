// Stand-in for the game's servers: the HTTP rank service behind http://ranking.example:7880 and
// http://rank-server.example:7880 (reached through an http_proxy setting pointing at this server, so
// request targets come in absolute form as well as origin form).
// POST /drt/svlt/GetRank, form pct, fbid, level, write, won, lost. write other than 0 stores the
// sender's record (won, lost, level; level kept when absent). The reply is the top ten by win fraction
// (then races run, then id) as "fbid#level#pct!fbid#level#pct...", then "<~>", then the asker's rank
// (1-based; one past the last when the asker has no record).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Start loads the saved records, one "fbid level won lost" line each, into recs and then accepts
/// connections on the loopback address, serving each on its own background thread. Serve reads the
/// request line and headers, takes a body of exactly Content-Length bytes and passes it to Answer.
/// Answer holds the lock on recs while it updates a record, rewrites the whole file and ranks, so
/// concurrent requests see a consistent table.
/// </summary>
public static class Rank
{
	class Rec { public string fbid; public int level, won, lost; public double pct { get { return won + lost > 0 ? (double)won / (won + lost) : 0; } } }
	static readonly Dictionary<string, Rec> recs = new Dictionary<string, Rec>();
	static string data_file;

	public static void Start(int port, string file)
	{
		data_file = file;
		if (file != null && File.Exists(file))
			foreach (string l in File.ReadAllLines(file))
			{
				string[] f = l.Split(' ');
				if (f.Length == 4) recs[f[0]] = new Rec { fbid = f[0], level = int.Parse(f[1]), won = int.Parse(f[2]), lost = int.Parse(f[3]) };
			}
		TcpListener http = new TcpListener(IPAddress.Loopback, port);
		http.Start();
		new Thread(() => { while (true) { TcpClient c = http.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
	}

	static string ReadLine(Stream s)
	{
		StringBuilder b = new StringBuilder();
		int ch;
		while ((ch = s.ReadByte()) >= 0 && ch != '\n') if (ch != '\r') b.Append((char)ch);
		return ch < 0 && b.Length == 0 ? null : b.ToString();
	}

	static void Serve(TcpClient tcp)
	{
		try
		{
			NetworkStream s = tcp.GetStream();
			string[] req = (ReadLine(s) ?? "").Split(' ');
			if (req.Length < 3) return;
			int length = 0;
			bool expect = false;
			string h;
			while (!string.IsNullOrEmpty(h = ReadLine(s)))
			{
				string name = h.Split(':')[0].Trim().ToLowerInvariant(), value = h.Substring(h.IndexOf(':') + 1).Trim();
				if (name == "content-length") length = int.Parse(value);
				if (name == "expect" && value.ToLowerInvariant() == "100-continue") expect = true;
			}
			string path = req[1];
			if (path.StartsWith("http://") || path.StartsWith("https://")) { int p = path.IndexOf('/', path.IndexOf("//") + 2); path = p < 0 ? "/" : path.Substring(p); }
			if (path.IndexOf('?') >= 0) path = path.Substring(0, path.IndexOf('?'));
			int status = 200;
			string body;
			if (path != "/drt/svlt/GetRank") { status = 404; body = "not found"; }
			else if (req[0] != "POST") { status = 405; body = "POST only"; }
			else
			{
				if (expect) Write(s, "HTTP/1.1 100 Continue\r\n\r\n");
				byte[] buf = new byte[length];
				for (int n = 0, got; n < length; n += got) if ((got = s.Read(buf, n, length - n)) <= 0) return;
				body = Answer(Encoding.ASCII.GetString(buf));
			}
			Write(s, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: text/plain\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
		}
		catch { }
		finally { tcp.Close(); }
	}

	static void Write(Stream s, string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }

	static string Answer(string form)
	{
		Dictionary<string, string> f = new Dictionary<string, string>();
		foreach (string kv in form.Split('&'))
		{
			int eq = kv.IndexOf('=');
			if (eq > 0) f[WebUtility.UrlDecode(kv.Substring(0, eq))] = WebUtility.UrlDecode(kv.Substring(eq + 1));
		}
		string fbid = f.ContainsKey("fbid") ? f["fbid"] : "";
		int won, lost, level, write;
		lock (recs)
		{
			if (fbid != "" && fbid != "null" && fbid.IndexOfAny(" #!<".ToCharArray()) < 0 && f.ContainsKey("write") && int.TryParse(f["write"], out write) && write != 0
				&& int.TryParse(f.ContainsKey("won") ? f["won"] : "", out won) && int.TryParse(f.ContainsKey("lost") ? f["lost"] : "", out lost))
			{
				Rec r;
				if (!recs.TryGetValue(fbid, out r)) recs[fbid] = r = new Rec { fbid = fbid };
				r.won = won;
				r.lost = lost;
				if (f.ContainsKey("level") && int.TryParse(f["level"], out level)) r.level = level;
				if (data_file != null) File.WriteAllLines(data_file, recs.Values.Select(x => x.fbid + " " + x.level + " " + x.won + " " + x.lost));
			}
			List<Rec> order = recs.Values.OrderByDescending(x => x.pct).ThenByDescending(x => x.won + x.lost).ThenBy(x => x.fbid, StringComparer.Ordinal).ToList();
			int rank = order.FindIndex(x => x.fbid == fbid) + 1;
			if (rank == 0) rank = order.Count + 1;
			return string.Join("!", order.Take(10).Select(x => x.fbid + "#" + x.level + "#" + x.pct.ToString("0.0####", CultureInfo.InvariantCulture))) + "<~>" + rank;
		}
	}
}
