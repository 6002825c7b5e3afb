/*
 * Runs the game against a local ranking service and checks sign-in, standings, record upload and
 * level gains. Serve starts Rank once for the class, on a free loopback port, writing to a temp
 * data file. Play sets the sign-in environment variables and a proxy that routes web requests to
 * that port, or to a port nothing listens on. It also writes a prefs file with won, lost and level
 * points, then opens the game past the sign-in tap. The data and users files are shared, so a
 * player signed in by an earlier call still appears in later standings.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class RankTests
{
	/// <summary>
	/// Static initializers run in textual order. data must therefore be declared before port, so
	/// that Serve sees the file path.
	/// </summary>
	static readonly string data = Path.GetTempFileName();
	static readonly int port = Serve();
	/// <summary>
	/// Plays one tournament heat from the main menu through to its result, ending with T.
	/// </summary>
	const string Heat = "key E\nframes 10\nkey L\nframes 30\nkey L\nframes 30\ndown M\nframes 15\nkey A\nframes 200\nup M\nkey Z\nwait 3\ndown M\nkey A\nwait 10\nup M\nkey T\nframes 30";

	static int Serve()
	{
		int p = FreePort();
		Rank.Start(p, data);
		return p;
	}

	/// <summary>
	/// Binding to port 0 lets the system choose a free port. The listener is stopped at once, so
	/// nothing answers on that port afterwards.
	/// </summary>
	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	/// <summary>Starts the game as user (null: a cancelled login) with won, lost and level points saved, the rank hosts pointed at the service (or at a closed port).</summary>
	static Game Play(string user, int won, int lost, bool up = true, int points = 0)
	{
		// A null value removes the variable, which the game treats as a cancelled login.
		Environment.SetEnvironmentVariable("DRAGRACE_FB_USER", user);
		Environment.SetEnvironmentVariable("DRAGRACE_FB_USERS", data + ".users");
		// All web requests go through this proxy. When up is false they reach a port with no
		// listener, so every call fails.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (up ? port : FreePort()));
		string prefs = Path.GetTempFileName();
		// Prefs lines are tab-separated as kind, key, value.
		File.WriteAllText(prefs, "int\twon\t" + won + "\nint\tlost\t" + lost + "\nint\tlevel_point_count\t" + points + "\n");
		Game game = new Game(prefs);
		game.Play("frames 30\ntap 0.75 0.8\nframes 5");
		return game;
	}

	[Fact]
	public void SignInSavesTheUserAndShowsRankAndLevel()
	{
		Game game = Play("3001:Ada Lovelace", 30, 0);
		string screen = game.Screen();
		// 30 won and 0 lost gives a share of 100%.
		Assert.Contains("driver_rank: RANK: 1 (100%)", screen);
		Assert.Contains("driver_level: LVL: NOVICE", screen);
		// The display name is the first word of the user's name in upper case.
		Assert.Contains("standings_name[0]: ADA", screen);
		Assert.Equal("ADA", PlayerPrefs.GetString("my_fb_name"));
		Assert.Equal("3001", PlayerPrefs.GetString("my_fb_id"));
		Assert.True(game.Field<bool>("fb_img_set"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CancelledLoginKeepsTheStockDriver()
	{
		Game game = Play(null, 0, 0);
		Assert.Contains("driver_level: LEADERS", game.Screen());
		// The default "null" comes back, so no id was saved.
		Assert.Equal("null", PlayerPrefs.GetString("my_fb_id", "null"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SignedInPlayerKeepsTheDriverSlotAndNameAfterARestart()
	{
		Game game = Play("3007:Gus Grissom", 0, 0);
		int slot = PlayerPrefs.GetInt("stock_racer");
		game.Restart();
		game.Play("frames 30");
		Assert.Equal(slot, game.Field<int>("myIndex"));
		// After a restart the signed-in player keeps the same driver slot and name.
		Assert.Equal("GUS", game.Field<string[]>("players")[slot]);
	}

	[Fact]
	public void StandingsListTwoPlayersByWinShareAndRefill()
	{
		Play("3002:Bob Stone", 10, 2);
		Game game = Play("3003:Cy Young", 4, 6);
		// B twice opens the standings and refills them, so the list includes the player signed in
		// by the first Play.
		game.Play("key B\nframes 30\nkey B\nframes 30");
		string screen = game.Screen();
		int bob = screen.IndexOf(": BOB"), cy = screen.IndexOf(": CY");
		Assert.True(bob > 0 && cy > bob, screen);
		// The shares are won over won plus lost: 10 / 12 = 83.3% for the first player and 4 / 10 =
		// 40.0% for the second. The higher share is listed first.
		Assert.Contains("83.3%", screen);
		Assert.Contains("40.0%", screen);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void HeatUploadsTheRecordAndServiceDownKeepsTheGame()
	{
		Game game = Play("3004:Dee", 20, 7);
		game.Play(Heat);
		// The upload does not block the game, so this waits up to 50 × 100 ms for the record to
		// reach the data file.
		for (int i = 0; i < 50 && !File.ReadAllText(data).Contains("3004 0 20 8"); i++) System.Threading.Thread.Sleep(100);
		// The lost heat takes lost from 7 to 8 in the uploaded record.
		Assert.Contains("3004 0 20 8", File.ReadAllText(data));

		game = Play("3005:Eve", 20, 7, false);
		// With the service down, the level still comes from the local prefs.
		Assert.Contains("driver_level: LVL: NOVICE", game.Screen());
		game.Play("key B\nframes 30");
		Assert.Equal(-195f, game.Field<float>("standings_x_loc"));
		game.Play(Heat);
		System.Threading.Thread.Sleep(500);
		// The lost heat is counted locally even though the upload cannot reach the service.
		Assert.Equal(8, PlayerPrefs.GetInt("lost"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TournamentPointsRaiseTheLevelOnlyWhenSignedIn()
	{
		// Longer waits, then four Y presses to close the result screens. The second copy drops the
		// opening E and its frames.
		string two = Heat.Replace("wait 3", "wait 6").Replace("wait 10", "wait 25") + "\nframes 60\nkey Y\nframes 30\nkey Y\nframes 30\nkey Y\nframes 30\nkey Y\nframes 30\n";
		two += two.Replace("key E\nframes 10\n", "");
		// Only the player's own points count: a lost heat's 50 take 1451 past the 1500 threshold.
		Game game = Play(null, 0, 0, points: 1451);
		game.Play(two);
		// Without a sign-in the level stays 0, although the points pass the threshold.
		Assert.Equal(0, game.Field<int>("level"));
		game = Play("3006:Fay", 0, 0, points: 1451);
		game.Play(two);
		Assert.Contains("driver_level: LVL: BEGNNR", game.Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		// The saved count is the starting 1451 plus the player's own points from the second race.
		Assert.Equal(1451 + game.Field<int[][]>("race_points")[1][game.Field<int>("myIndex")], PlayerPrefs.GetInt("level_point_count"));
	}
}
