// Stand-in for the game's servers: the online-race relay that src/Net.cs talks to (this file) and the
// HTTP rank service (Rank.cs), in one console program.
// Usage: GameServer [--relay PORT] [--http PORT] [--data FILE]. The relay port defaults to the port of
// DRAGRACE_RELAY (host:port), else 7881; the rank service to 7880. Both listen on 127.0.0.1.
// Relay wire format (UTF-8, one message a line, "\n"): a client first sends "JOIN <id> <room>" (room -1
// is the lobby, else the race host's id), then one line per message. Each line goes to every other
// client in the room as "<id><~><line>"; never back to the sender. The line "done" leaves the room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Relay
{
	class Client { public int id, room; public StreamWriter w; }
	static readonly Dictionary<int, List<Client>> rooms = new Dictionary<int, List<Client>>();

	static void Main(string[] args)
	{
		int relay_port = 7881, http_port = 7880;
		string data = null, env = Environment.GetEnvironmentVariable("DRAGRACE_RELAY");
		if (env != null && env.LastIndexOf(':') > 0) int.TryParse(env.Substring(env.LastIndexOf(':') + 1), out relay_port);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--relay") relay_port = int.Parse(args[i + 1]);
			else if (args[i] == "--http") http_port = int.Parse(args[i + 1]);
			else if (args[i] == "--data") data = args[i + 1];
			else { Console.Error.WriteLine("usage: GameServer [--relay PORT] [--http PORT] [--data FILE]"); Environment.Exit(2); }
		}
		Start(relay_port);
		Rank.Start(http_port, data);
		Console.WriteLine("GameServer: relay on 127.0.0.1:" + relay_port + ", rank service on http://127.0.0.1:" + http_port + "/drt/svlt/GetRank");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Listens on 127.0.0.1:port and serves each client on a background thread.</summary>
	public static void Start(int port)
	{
		TcpListener relay = new TcpListener(IPAddress.Loopback, port);
		relay.Start();
		new Thread(() => { while (true) { TcpClient c = relay.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
	}

	static void Serve(TcpClient tcp)
	{
		Client me = null;
		try
		{
			tcp.NoDelay = true;
			tcp.SendTimeout = 1000;
			NetworkStream s = tcp.GetStream();
			StreamReader r = new StreamReader(s, new UTF8Encoding(false));
			string[] join = (r.ReadLine() ?? "").Split(' ');
			if (join.Length != 3 || join[0] != "JOIN") return;
			me = new Client { id = int.Parse(join[1]), room = int.Parse(join[2]), w = new StreamWriter(s, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
			lock (rooms)
			{
				if (!rooms.ContainsKey(me.room)) rooms[me.room] = new List<Client>();
				rooms[me.room].Add(me);
			}
			string line;
			while ((line = r.ReadLine()) != null && line != "done")
			{
				Client[] others;
				lock (rooms) others = rooms[me.room].ToArray();
				foreach (Client o in others)
				{
					if (o == me) continue;
					try { lock (o.w) o.w.WriteLine(me.id + "<~>" + line); } catch { }
				}
			}
		}
		catch { }
		finally
		{
			if (me != null)
				lock (rooms)
				{
					rooms[me.room].Remove(me);
					if (rooms[me.room].Count == 0) rooms.Remove(me.room);
				}
			tcp.Close();
		}
	}
}
