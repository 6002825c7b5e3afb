// Stand-in for the Facebook SDK for Unity (namespaces Facebook.Unity and Facebook.MiniJSON), written for this
// project from the game's calls in src/DragRaceGame.StartupAndFacebook.cs; not the maker's SDK. Nothing goes to
// the network. Sign-in: LogInWithReadPermissions signs in the user named by the environment variable
// DRAGRACE_FB_USER ("id:Name"); without it the login is cancelled (not logged in, RawResult {"cancelled":true}).
// Every signed-in user is kept in a small file, one "id:Name" a line (DRAGRACE_FB_USERS, default
// dragrace-fb-users.txt in the temp folder), so two runs on one machine see each other. FB.API answers "/me",
// "/{id}" with {"id","name"} and "/me/picture", "/{id}/picture" with a blank 1x1 Texture2D; an unknown id or path
// gets a result with Error set and an empty RawResult (the game's callers treat an empty RawResult as no answer).
// Callbacks are called at once, inside the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET }

	public interface IResult { string Error { get; } string RawResult { get; } }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface ILoginResult : IResult { }
	class Result : IGraphResult, ILoginResult {
		public string Error { get; set; }
		public string RawResult { get; set; }
		public Texture2D Texture { get; set; }
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		internal string UserName;
		internal AccessToken(string id, string name, IEnumerable<string> perms) { UserId = id; UserName = name; Permissions = new List<string>(perms ?? new string[0]); }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}
		public static void ActivateApp() { }
		/// <summary>Test-only: forget Init and the sign-in, as a fresh launch of the app (the users file stays).</summary>
		public static void ResetStandIn() { IsInitialized = false; AccessToken.CurrentAccessToken = null; }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			string user = Environment.GetEnvironmentVariable("DRAGRACE_FB_USER");
			int colon = user == null ? -1 : user.IndexOf(':');
			if (colon <= 0 || colon == user.Length - 1) {
				AccessToken.CurrentAccessToken = null;
				if (callback != null) callback(new Result { RawResult = "{\"cancelled\":true}" });
				return;
			}
			string id = user.Substring(0, colon).Trim(), name = user.Substring(colon + 1).Trim();
			AccessToken.CurrentAccessToken = new AccessToken(id, name, permissions);
			Remember(id, name);
			if (callback != null) callback(new Result { RawResult = "{\"user_id\":" + Quote(id) + "}" });
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
			string[] path = (query ?? "").Trim('/').Split('/');
			AccessToken me = AccessToken.CurrentAccessToken;
			string id = path[0] == "me" ? (me == null ? null : me.UserId) : path[0];
			string name = id == null ? null : me != null && me.UserId == id ? me.UserName : Known(id);
			Result r;
			if (name == null || path.Length > 2 || (path.Length == 2 && path[1] != "picture"))
				r = new Result { Error = id == null ? "no user is signed in" : "unknown object: " + query };
			else if (path.Length == 2) r = new Result { Texture = new Texture2D(1, 1) };
			else r = new Result { RawResult = "{\"name\":" + Quote(name) + ",\"id\":" + Quote(id) + "}" };
			if (callback != null) callback(r);
		}

		static string UsersFile() {
			string f = Environment.GetEnvironmentVariable("DRAGRACE_FB_USERS");
			return string.IsNullOrEmpty(f) ? Path.Combine(Path.GetTempPath(), "dragrace-fb-users.txt") : f;
		}
		static string Known(string id) {
			string f = UsersFile();
			if (!File.Exists(f)) return null;
			foreach (string line in File.ReadAllLines(f))
				if (line.StartsWith(id + ":", StringComparison.Ordinal)) return line.Substring(id.Length + 1);
			return null;
		}
		// Runs on one machine write one at a time (no sign-in is lost), and readers never see a half-written file.
		static void Remember(string id, string name) {
			string f = UsersFile();
			using (var writing = new System.Threading.Mutex(false, "dragrace-fb-users")) {
				writing.WaitOne();
				try {
					var lines = new List<string>(File.Exists(f) ? File.ReadAllLines(f) : new string[0]);
					lines.RemoveAll(l => l.StartsWith(id + ":", StringComparison.Ordinal));
					lines.Add(id + ":" + name);
					string aside = f + "." + Environment.ProcessId + ".tmp";
					File.WriteAllLines(aside, lines);
					File.Move(aside, f, true);
				} finally { writing.ReleaseMutex(); }
			}
		}
		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
	}
}

namespace Facebook.MiniJSON {
	/// <summary>JSON text to Dictionary&lt;string,object&gt;, List&lt;object&gt;, string, long, double, bool or null.
	/// Text that is not JSON gives null.</summary>
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				var p = new Parser { s = json };
				object v = p.Value();
				p.Ws();
				return p.i == json.Length ? v : null;
			} catch (Exception) { return null; }
		}

		class Parser {
			internal string s;
			internal int i;
			internal void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
			char Peek() { Ws(); if (i >= s.Length) throw new FormatException(); return s[i]; }
			bool More(char end) { char c = Peek(); i++; if (c == ',') return true; if (c == end) return false; throw new FormatException(); }
			internal object Value() {
				char c = Peek();
				if (c == '{') {
					i++;
					var d = new Dictionary<string, object>();
					if (Peek() == '}') { i++; return d; }
					do {
						if (Peek() != '"') throw new FormatException();
						string k = Str();
						if (Peek() != ':') throw new FormatException();
						i++;
						d[k] = Value();
					} while (More('}'));
					return d;
				}
				if (c == '[') {
					i++;
					var l = new List<object>();
					if (Peek() == ']') { i++; return l; }
					do l.Add(Value()); while (More(']'));
					return l;
				}
				if (c == '"') return Str();
				int st = i;
				while (i < s.Length && "{}[],:\" \t\r\n".IndexOf(s[i]) < 0) i++;
				string w = s.Substring(st, i - st);
				if (w == "true") return true;
				if (w == "false") return false;
				if (w == "null") return null;
				long n; double f;
				if (w.Length == 0 || !(char.IsDigit(w[0]) || w[0] == '-')) throw new FormatException();
				if (long.TryParse(w, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n)) return n;
				if (double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
				throw new FormatException();
			}
			string Str() {
				i++;
				var b = new StringBuilder();
				for (char c = s[i++]; c != '"'; c = s[i++]) {
					if (c != '\\') { b.Append(c); continue; }
					c = s[i++];
					switch (c) {
						case 'b': b.Append('\b'); break;
						case 'f': b.Append('\f'); break;
						case 'n': b.Append('\n'); break;
						case 'r': b.Append('\r'); break;
						case 't': b.Append('\t'); break;
						case 'u': b.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture)); i += 4; break;
						default: b.Append(c); break;
					}
				}
				return b.ToString();
			}
		}
	}
}
