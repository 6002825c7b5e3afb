using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Message client for online races. It talks to the relay (stubs/GameServer) over TCP, one message a
/// line. After connecting it sends "JOIN id room"; then each sent text is one line. Each received line
/// is "senderid&lt;~&gt;text" from another client in the same room (never our own), so receivers read
/// every field one place later than the sender wrote it. Room -1 is the lobby; otherwise the room is
/// the race host's net id. The relay is found by DRAGRACE_RELAY=host:port (default 127.0.0.1:7881).
/// Connecting and reading run on a background thread; no call blocks a frame or throws.
/// </summary>
public class Net {

	string relay_host = "127.0.0.1";
	int relay_port = 7881;

	object sync = new object();
	volatile int generation;      // bumped on every new connection; old threads then quit
	int my_id;
	bool closing;
	TcpClient tcp;
	NetworkStream stream;         // null while (re)connecting; sends wait in pending
	List<string> pending = new List<string>();
	List<string> inbox = new List<string>();

	public Net() {
		string s = Environment.GetEnvironmentVariable("DRAGRACE_RELAY");
		int i = s == null ? -1 : s.LastIndexOf(':');
		int p;
		if(i > 0 && int.TryParse(s.Substring(i + 1), out p)) {
			relay_host = s.Substring(0, i);
			relay_port = p;
		}
	}

	public void setupSocket(int id) {
		lock(sync) {
			stop();
			my_id = id;
		}
	}

	public void connect(int room) {
		lock(sync) {
			stop();
			closing = false;
			int gen = generation;
			Thread t = new Thread(() => run(gen, room));
			t.IsBackground = true;
			t.Start();
		}
	}

	public void send(string msg) {
		if(msg == null) return;
		lock(sync) {
			if(stream != null) {
				write(msg);
			} else if(pending.Count < 500) {
				pending.Add(msg);
			}
		}
	}

	/// <summary>One message per call, oldest first; "" when nothing has come.</summary>
	public string read() {
		lock(inbox) {
			if(inbox.Count == 0) return string.Empty;
			string m = inbox[0];
			inbox.RemoveAt(0);
			return m;
		}
	}

	/// <summary>Sends what is queued (such as "done"), then closes. If still connecting, the background
	/// thread sends it once connected.</summary>
	public void closeSocket() {
		lock(sync) {
			closing = true;
			if(stream != null) {
				try { tcp.Client.Shutdown(SocketShutdown.Send); } catch {}
			} else if(pending.Count == 0) {
				stop();
			}
		}
	}

	void stop() {
		generation++;
		pending.Clear();
		if(tcp != null) {
			try { tcp.Close(); } catch {}
		}
		tcp = null;
		stream = null;
		lock(inbox) {
			inbox.Clear();
		}
	}

	void write(string msg) {
		try {
			byte[] b = Encoding.UTF8.GetBytes(msg.Replace('\n', ' ').Replace('\r', ' ') + "\n");
			stream.Write(b, 0, b.Length);
		} catch {
			try { tcp.Close(); } catch {}   // the reader then fails and the thread reconnects
			stream = null;
		}
	}

	static bool is_position(string m) {
		return m.Contains("<~>STREAM<~>") && !m.Contains("<~>STREAM<~>S<~>");
	}

	void run(int gen, int room) {
		int wait = 250;
		while(gen == generation) {
			TcpClient c = new TcpClient();
			try {
				c.NoDelay = true;
				c.SendTimeout = 500;
				c.Connect(relay_host, relay_port);   // on this thread: no wait on the thread pool
				NetworkStream s;
				lock(sync) {
					if(gen != generation) throw new IOException("not connected");
					tcp = c;
					stream = s = c.GetStream();
					write("JOIN " + my_id + " " + room);
					foreach(string m in pending) {
						write(m);
					}
					pending.Clear();
					if(closing) c.Client.Shutdown(SocketShutdown.Send);
				}
				wait = 250;
				StreamReader r = new StreamReader(s, Encoding.UTF8);
				string line;
				while((line = r.ReadLine()) != null) {
					lock(inbox) {
						if(gen != generation) break;
						// a newer position replaces an unread older one, so lag cannot grow
						if(is_position(line) && inbox.Count > 0 && is_position(inbox[inbox.Count - 1])) {
							inbox[inbox.Count - 1] = line;
						} else {
							inbox.Add(line);
						}
					}
				}
			} catch {
			}
			lock(sync) {
				if(tcp == c) {
					tcp = null;
					stream = null;
				}
				try { c.Close(); } catch {}
				if(gen != generation || closing) return;
			}
			Thread.Sleep(wait);
			wait = Math.Min(wait * 2, 4000);
		}
	}
}
