/*
 * Plays season tournaments from a prepared save and checks fees, skill, brackets, payouts, crashes
 * and the season end. Prepared writes the given prefs from space-separated "kind key value" lines.
 * It adds a setup where the player is driver 7 and drivers 0 to 6 get pHP 0.3 and pN 0, then
 * restarts so that the next run loads them. Heat drives one heat and waits either for the race to
 * start or, for a foul, for both lanes to show WAITING. Most tests then compare the screen and the
 * prefs before and after a Restart.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SeasonTests
{
	// A season as the Player leaves it, then PlayerPrefs changed and a new run; the player is
	// driver 7 and the other drivers are weak.
	static Game Prepared(string prefs)
	{
		Game game = new Game();
		game.Play("frames 30\nkey E\nframes 5");
		prefs += "int stock_racer 7\n";
		for (int i = 0; i < 7; i++) prefs += "float pHP[" + i + "] 0.3\nint pN[" + i + "] 0\n";
		foreach (string line in prefs.Trim().Split('\n'))
		{
			string[] w = line.Split(' ');
			// Any kind other than int is parsed as a float.
			if (w[0] == "int") PlayerPrefs.SetInt(w[1], int.Parse(w[2])); else PlayerPrefs.SetFloat(w[1], float.Parse(w[2]));
		}
		game.Restart();
		return game;
	}

	// Starts a heat by key L and drives it: burnout, staging, launch at green (or before it).
	static void Heat(Game game, bool foul = false)
	{
		game.Play("key L\nframes 10\ndown M\nframes 15\nkey A\nframes 100\nup M\nkey Z");
		// Advances one frame at a time, for at most 1500 frames. A foul launches as soon as both
		// lanes show WAITING, before green. A clean run waits until drag_started is set.
		for (int i = 0; i < 1500 && !(foul ? Regex.Matches(game.Screen(), "speed_text: WAITING").Count == 2 : game.Field<bool>("drag_started")); i++) game.Play("frames 1");
		game.Play("down M\nhold 0.05 0.75\nwait 12\nup M\nlift\nwait 4");
	}

	[Fact]
	public void SeasonScreenResetsScalesFeesRefusesTheTapAndKeyWithoutMoneyAndShowsStandings()
	{
		Game game = Prepared("int next_race 1\nint my_race_record[0] 50\nint m 300\n");
		game.Play("frames 30\nkey E\nframes 5");
		Assert.Contains("season_tournament_points[0]: 50", game.Screen());
		// The fee is $200 at the starting skill.
		Assert.Contains("season_tourn_fee: FEE:$200", game.Screen());
		game.Play("tap 0.5 0.97\nkey O\nframes 5");
		string screen = game.Screen();
		// After the reset the tournament points read "next", the skill is MEDIUM, and the fee
		// doubles to $400.
		Assert.Contains("season_tournament_points[0]: next", screen);
		Assert.Contains("competition_text: SKILL: MEDIUM", screen);
		Assert.Contains("season_tourn_fee: FEE:$400", screen);
		game.Play("tap 0.5 0.25\nframes 5\nkey L\nframes 30");
		// With $300 against a $400 fee, entry is refused and the season screen stays with the
		// money unchanged.
		Assert.Contains("canvases: bg_ui season_ui", game.Screen());
		Assert.Contains("money_text: $300", game.Screen());
		game.Play("key U\nframes 5");
		Assert.Contains("canvases: bg_ui standings_ui", game.Screen());
		game.Play("key Y\nkey Y\nframes 5");
		Assert.Contains("canvases: bg_ui season_ui", game.Screen());
		game.Restart();
		game.Play("frames 30\nkey E\nframes 5");
		// The raised fee is saved and survives a restart.
		Assert.Contains("season_tourn_fee: FEE:$400", game.Screen());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WinningEveryHeatPaysThePrizeAndSavesPointsAndRecord()
	{
		Game game = Prepared("int next_race 1\n");
		game.Play("frames 30\nkey E\nframes 5\ntap 0.5 0.25\nframes 30");
		// Entering takes the $200 fee: 33000 − 200 = 32800.
		Assert.Contains("money_text: $32800", game.Screen());
		for (int round = 0; round < 3; round++) { Heat(game); game.Play("key T\nframes 60"); }
		string screen = game.Screen();
		Assert.Contains("payout_name: won $600", screen);
		Assert.Contains("stand_name[0]: PLAYER 1", screen);
		Assert.Contains("stand_points[0]: 300", screen);
		game.Play("key Y\nkey Y\nkey Y\nframes 5");
		Assert.Contains("canvases: bg_ui season_ui", game.Screen());
		// The $600 prize is paid on leaving: 32800 + 600 = 33400.
		Assert.Contains("money_text: $33400", game.Screen());
		game.Restart();
		game.Play("frames 30\nkey E\nframes 5");
		// The 300 points are saved in slot 1 of the tournament points, and the three heat wins are
		// added to won.
		Assert.Contains("season_tournament_points[1]: 300", game.Screen());
		Assert.Contains("money_text: $33400", game.Screen());
		Assert.Equal(3, game.Field<int>("won"));
		Assert.Empty(Host.Exceptions);
	}

	// Drivers 0 and 2 strong, 4 and 6 middling (a level under 0), the others weak; the player, signed in, fouls the
	// first heat and the rest of the tournament is simulated.
	[Fact]
	public void BracketTimerShowsSecondsComputerHeatsGoToTheStrongerAndTheLevelCountsOnlyThePlayersPoints()
	{
		Game game = Prepared("int next_race 1\n");
		// Drivers 0 and 2 get 1.2 and drivers 4 and 6 get 0.7, over the 0.3 Prepared gave every
		// driver.
		for (int i = 0; i < 7; i += 2) PlayerPrefs.SetFloat("pHP[" + i + "]", i < 4 ? 1.2f : 0.7f);
		// A saved id makes the player count as signed in.
		PlayerPrefs.SetString("my_fb_id", "4001");
		game.Restart();
		game.Play("frames 30\nkey E\nframes 5\ntap 0.5 0.25\nframes 30");
		Assert.Contains("menubutton_top_left[0]: :09\n", game.Screen());
		// Cloned so that the comparison uses the values from before the heat.
		float[] hp = (float[])game.Field<float[]>("plr_hp_mult").Clone();
		Heat(game, foul: true);
		game.Play("key T\nframes 30");
		int[][] tourn = game.Field<int[][]>("tourn");
		for (int r = 1; r < 4; r++)
			for (int b = 0; b < tourn[r].Length; b++)
			{
				// x and y are the pair that met in bracket b of the previous round.
				int x = tourn[r - 1][2 * b], y = tourn[r - 1][2 * b + 1];
				// Heats without the player go to the higher multiplier, so the winner must carry
				// the larger of the two values.
				if (x != 7 && y != 7) Assert.Equal(System.Math.Max(hp[x], hp[y]), hp[tourn[r][b]]);
			}
		// The foul loses the player's first heat. The points won in the simulated heats add
		// nothing to the count.
		Assert.Equal(0, game.Field<int>("level_point_count"));
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData("tap 0.5 0.4")]
	[InlineData("key T")]
	public void CrashInAHeatShowsTheFixCostAndTheTapOrKeyTPaysItAndEndsTheTournament(string leave)
	{
		string parts = "";
		// Every part starts nearly worn out, so the car crashes in the heat.
		for (int i = 0; i < 4; i++) parts += "float part_condition[0][0][" + i + "] 0.001\n";
		Game game = Prepared("int next_race 1\n" + parts);
		game.Play("frames 30\nkey E\nframes 5\ntap 0.5 0.25\nframes 30");
		Heat(game);
		// Reads the repair cost from the screen, because it depends on the crash.
		int fix = int.Parse(Regex.Match(game.Screen(), @"FIX \$(\d+)").Groups[1].Value);
		game.Play(leave + "\nframes 60");
		Assert.Contains("payout_name: won $75", game.Screen());
		// The repair is charged at once, and the crashed heat still pays $75.
		Assert.Contains("money_text: $" + (32800 - fix), game.Screen());
		game.Play("tap 0.5 0.4\nframes 30");
		Assert.Contains("canvases: bg_ui standings_ui", game.Screen());
		// The $75 reaches the money on leaving: 32800 + 75 − fix.
		Assert.Contains("money_text: $" + (32875 - fix), game.Screen());
		// Paying the repair sets the part's condition back to 1.
		Assert.Contains("float\tpart_condition[0][0][0]\t1\n", game.Play("prefs"));
	}

	[Theory]
	[InlineData(1000, "sponsor_plate", 15000, 25000)]
	[InlineData(200, "sponsor_tease", 0, 0)]
	public void SeasonEndPaysTheWinnersAndTheSponsorAndBeginsANewSeason(int points, string notice, int pay, int bonus)
	{
		// next_race 8 is the last race. The player already holds 1000 race points in slot 7.
		Game game = Prepared("int next_race 8\nint race_points[1][7] 1000\nint points " + points + "\n");
		game.Play("frames 30\nkey E\nframes 5\ntap 0.5 0.25\nframes 30");
		Heat(game, foul: true);
		game.Play("key T\nframes 30\nkey Y\nkey Y\nframes 30");
		string screen = game.Screen();
		Assert.Contains("canvases: bg_ui seasonend_ui", screen);
		Assert.Contains("winner_name[0]: PLAYER 1", screen);
		// The season winner is paid $10000.
		Assert.Contains("winner_amt[0]: $10000", screen);
		game.Play("key Y\nframes 5");
		Assert.Contains("canvases: bg_ui menubutton_ui main_ui", game.Screen());
		Assert.Contains("season_tournament_points[0]: next", game.Screen());
		// Which notice object exists depends on the saved points: 1000 gives the plate, 200 the
		// tease.
		Assert.NotNull(GameObject.Find(notice));
		game.Play("key S\nframes 120");
		// 32100 plus the $10000 prize plus the sponsor's pay and bonus. The bonus is 15000 + 25000
		// for 1000 points and nothing for 200.
		Assert.Contains("money_text: $" + (32100 + 10000 + pay + bonus), game.Screen());
		game.Restart();
		game.Play("key S\nframes 120");
		Assert.Contains("money_text: $" + (32100 + 10000 + pay + bonus), game.Screen());
		// The new season starts with the old points plus the 1000 race points.
		Assert.Contains("main_points: PTS: " + (points + 1000), game.Screen());
		Assert.Empty(Host.Exceptions);
	}
}
