using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Online races through the relay (stubs/GameServer): two games in this process, each in its own engine world,
// stepped a frame each in turn; or one game and a raw relay client standing for the other player's device.
public class OnlineTests
{
	static readonly int port;
	static OnlineTests()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Relay.Start(port);
		Environment.SetEnvironmentVariable("DRAGRACE_RELAY", "127.0.0.1:" + port);
	}

	Game a, b;
	Host.WorldState wa, wb;

	void Two()
	{
		a = new Game();
		wa = Host.World;
		b = new Game();
		wb = Host.World;
		UnityEngine.Random.Range(0, 2); // another device: its random numbers (and net id) differ from A's
	}

	string A(string s) { Host.World = wa; return a.Play(s); }
	string B(string s) { Host.World = wb; return b.Play(s); }

	// Game time in step for every world in play, with a little wall time for the relay.
	void Run(float seconds)
	{
		for (int i = 0; i < seconds / 0.02f; i++)
		{
			foreach (Host.WorldState w in new[] { wa, wb }) if (w != null) { Host.World = w; Host.Frame(); }
			Thread.Sleep(1);
		}
	}

	// A challenges (wager lowered to $4000 with L), B accepts, A starts: both are in the race with the wager taken.
	// With stop, A first withdraws the challenge (P) until it expires on B's screen, then sends it again.
	void Matched(bool stop = false)
	{
		Two();
		A("frames 30\nkey R\nkey L");
		B("frames 30\nkey R\nframes 1");
		Thread.Sleep(300); // both connect to the relay
		Run(3);
		string s = B("screen");
		Assert.Contains("net_game_et[0]: ET: 10000", s);
		Assert.Contains("net_game_wager[0]: WAGER: $4000", s);
		if (stop)
		{
			Assert.Contains("net_game_go[3]: SEND", A("key P\nscreen"));
			Run(7);
			Assert.DoesNotContain("net_game_go[0]", B("screen"));
			Assert.Contains("net_game_go[3]: STOP", A("key P\nscreen"));
			Run(3);
		}
		Assert.Contains("net_game_go[0]: WAIT", B("tap 0.9 0.8\nscreen"));
		Run(3);
		Assert.Contains("net_game_go[3]: RACE", A("screen"));
		A("key P");
		Run(3);
		foreach (string t in new[] { A("screen"), B("screen") })
		{
			Assert.Contains("canvases: play_ui", t);
			Assert.Contains("money_text: $29000", t);
		}
	}

	// Both burn out, creep to the line and stage, then wait.
	void Stage(float wait)
	{
		foreach (string k in new[] { "down M\nframes 15\nkey A", "up M\nkey Z" })
		{
			A(k);
			B(k);
			Run(k[0] == 'u' ? wait : 4);
		}
	}

	[Fact]
	public void ChallengeIsSentWithdrawnAcceptedAndStartsTheRaceOnBothSides()
	{
		Matched(true);
		Assert.Empty(Host.Exceptions);
		Host.World = wa;
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BothRaceAndTheWinnerTakesTwiceTheWager()
	{
		Matched();
		Stage(8);
		A("down M\nkey A");
		Run(1);
		B("down M\nkey A");
		for (int i = 0; i < 5; i++) { A("key S"); B("key S"); Run(1); }
		Run(8);
		string sa = A("screen"), sb = B("screen");
		Assert.Matches("lane1_race_over_et: ET:\\d", sa); // B's run, from B's messages
		Assert.Matches("lane2_race_over_et: ET:\\d", sb);
		Assert.Contains("money_text: $37000", sa);
		Assert.Contains("money_text: $29000", sb);
	}

	// B stages first; A stages last, starts its tree and sends its clock. B's device stalls half a second before it
	// reads it, then starts its tree that much sooner: both greens come together.
	[Fact]
	public void TheLastToStageSendsItsClockAndBothTreesTurnGreenTogether()
	{
		Matched();
		B("down M\nframes 15\nkey A");
		Run(2);
		A("down M\nframes 15\nkey A");
		for (int f = 0; f < 500; f++)
		{
			Host.World = wa;
			Host.Frame();
			if (a.Field<bool>("dr_both_at_start")) break; // A staged last and sent its clock
			Host.World = wb;
			Host.Frame();
			Thread.Sleep(1);
		}
		Assert.Equal(2, b.Field<float>("drag_start_wait"));
		Host.World = wa; // A plays on in step with the wall clock for half a second
		var wall = System.Diagnostics.Stopwatch.StartNew();
		for (int n = 0; n < 25 || n * 20 < wall.ElapsedMilliseconds; n++)
		{
			while (wall.ElapsedMilliseconds < n * 20) Thread.Sleep(1);
			Host.Frame();
		}
		int[] green = { -1, -1 };
		for (int f = 0; f < 300 && (green[0] < 0 || green[1] < 0); f++)
		{
			Run(0.02f);
			if (green[0] < 0 && a.Field<int>("tree_light_on") == 3) green[0] = f;
			if (green[1] < 0 && b.Field<int>("tree_light_on") == 3) green[1] = f;
		}
		Assert.InRange(green[0] - green[1], -5, 5);
	}

	[Fact]
	public void BothFoulingIsATieThatGivesTheWagerBack()
	{
		Matched();
		Stage(2);
		A("down M\ndown A"); // both launch in the same frame, before the green light
		B("down M\ndown A");
		Run(6);
		foreach (string t in new[] { A("screen"), B("screen") })
		{
			Assert.Contains("lane1_race_over_et: FOUL START", t);
			Assert.Contains("lane2_race_over_et: FOUL START", t);
			Assert.Contains("money_text: $33000", t);
		}
	}

	[Fact]
	public void KeyILeavesAndTheOtherIsRefundedAfterItsWait()
	{
		Matched();
		Assert.Contains("canvases: bg_ui menubutton_ui net_ui", B("key I\nscreen"));
		Run(4);
		Assert.Contains("canvases: play_ui", A("screen"));
		Run(2);
		string s = A("screen");
		Assert.Contains("canvases: bg_ui menubutton_ui net_ui", s);
		Assert.Contains("money_text: $33000", s);
		Assert.Contains("money_text: $29000", B("screen"));
	}

	static StreamWriter Peer(int id, int room)
	{
		TcpClient c = new TcpClient("127.0.0.1", port);
		StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
		w.WriteLine("JOIN " + id + " " + room);
		return w;
	}

	static string Feed(int type, int target, int wager, int from)
	{
		return "FEED<~>null<~>9.5<~>" + wager + "<~>" + type + "<~>" + target + "<~>0<~>0<~>-1<~>" + from + "<~>0<~>0<~>0<~>0<~>0<~>0<~>0<~>";
	}

	[Fact]
	public void LobbyIgnoresBadFeedsHidesTooDearChallengesAndKeepsDeclinedOnesOut()
	{
		a = new Game();
		wa = Host.World;
		A("frames 30\nkey R\nframes 1");
		StreamWriter x = Peer(11, -1), y = Peer(12, -1);
		Thread.Sleep(300); // all connect to the relay
		x.WriteLine("FEED<~>null<~>fast<~>4000<~>0");
		y.WriteLine(Feed(0, 0, 999999, 12));
		Run(1);
		Assert.DoesNotContain("net_game_go[0]", A("screen"));
		x.WriteLine(Feed(0, 0, 4000, 11));
		Run(1);
		Assert.Contains("net_game_wager[0]: WAGER: $4000", A("screen"));
		A("tap 0.1 0.8");
		Assert.DoesNotContain("net_game_go[0]", A("screen"));
		StreamWriter z = Peer(13, -1);
		z.WriteLine(Feed(0, 0, 3000, 13));
		Run(1);
		x.WriteLine(Feed(0, 0, 4000, 11));
		Run(1);
		string s = A("screen");
		Assert.Contains("net_game_wager[0]: WAGER: $3000", s);
		Assert.DoesNotContain("$4000", s);
		int id = a.Field<int>("net_id");
		y.WriteLine(Feed(1, id, 3000, 12)); // y accepts A's own challenge; A declines it
		Run(1);
		Assert.Contains("net_game_go[3]: RACE", A("screen"));
		A("tap 0.1 0.2");
		y.WriteLine(Feed(1, id, 3000, 12));
		Run(1);
		Assert.Contains("net_game_go[3]: STOP", A("screen"));
		Assert.Empty(Host.Exceptions);
	}
}
