/*
 * Drives practice runs with scripted input and checks the screen text, saved prefs and private
 * fields that follow. Each test builds a Game and feeds it command scripts through Play: frame
 * counts, key presses, held keys and screen taps. It then reads Screen, Field or the prefs dump.
 * Restart begins a new run that keeps the saved prefs, which is how the tests check that a setting
 * was stored. ToLine takes a fresh game from the main menu to a staged car and Launch finishes the
 * run from there, so Launch only works when played after ToLine.
 */
using UnityEngine;
using Xunit;

public class PracticeTests
{
	// Main -> E season -> P practice, a burnout (M held, A), then the car creeps back and stages.
	const string ToLine = "frames 30\nkey E\nframes 10\nkey P\nframes 10\ndown M\nframes 20\nkey A\nframes 200\nup M\nframes 250";
	// Gas held, A on the green light (the third step of the standard tree), on to the finish and the result panel.
	const string Launch = "down M\nframes 80\nkey A\nframes 400\nup M\nframes 200";

	/// <summary>
	/// Reads the car that is racing, picked from the racers array by playerIndex, rather than the
	/// car shown on the menus.
	/// </summary>
	static DragsterController Car(Game game) { return game.Field<DragsterController[]>("racers")[game.Field<int>("playerIndex")]; }

	[Fact]
	public void PracticeRunShowsItsResultPaysTheBonusAndRunsAgain()
	{
		Game game = new Game();
		game.Play(ToLine + "\n" + Launch);
		string screen = game.Screen();
		Assert.Empty(Host.Exceptions);
		// These figures only hold because the script is frame-exact. Any change to its frame
		// counts moves the reaction time, elapsed time and speed.
		Assert.Contains("lane1_rt_text: RT:0.599", screen);
		Assert.Contains("lane1_et_text: ET:7.359", screen);
		Assert.Contains("lane1_speed_text: 333MPH", screen);
		Assert.Contains("lane1_race_over_et: $764", screen);
		Assert.True(game.Script.race_over_exit.enabled && game.Script.race_over_again.enabled);
		// The $764 bonus is added to the starting money: 33000 + 764 = 33764.
		Assert.Contains("money_text: $33764", screen);
		// The prefs dump shows the bonus saved under m, not only displayed.
		Assert.Contains("m\t33764", game.Play("prefs"));
		game.Play("tap 0.75 0.4\nframes 10");
		// After the tap the car is back in burnout, so a second run starts without passing through
		// the menus.
		Assert.Contains("lane1_speed_text: BURNOUT", game.Screen());
		// The menu part of ToLine is left out because the car is already in burnout. The final tap
		// on the left leaves the result panel for the season screen.
		game.Play("frames 30\nkey A\nframes 200\nup M\nframes 250\n" + Launch + "\ntap 0.25 0.4\nframes 10");
		Assert.Contains("canvases: bg_ui season_ui menubutton_ui", game.Screen());
		// Money above 33764 shows that the second run paid a bonus too.
		Assert.True(game.Field<int>("money") > 33764);
	}

	[Fact]
	public void TheTreeStartsOnlyOnceTheCarIsStaged()
	{
		Game game = new Game();
		// This is ToLine with 50 closing frames instead of 250, so the car has not yet crept back
		// to the line.
		game.Play("frames 30\nkey E\nframes 10\nkey P\nframes 10\ndown M\nframes 20\nkey A\nframes 200\nup M\nframes 50");
		Assert.False(game.Field<bool>("dr_both_at_start"));
		game.Play("frames 200");
		Assert.Contains("lane1_speed_text: WAITING", game.Screen());
		// Staged means this wheel sits within 0.07 of z = 20.
		Assert.InRange(Car(game).wheel[1][0].transform.position.z, 20 - 0.07f, 20 + 0.07f);
		Assert.True(game.Field<bool>("dr_both_at_start"));
	}

	[Fact]
	public void ALaunchBeforeGreenIsAFoulAndEarnsNoBonus()
	{
		Game game = new Game();
		// The gas goes down only 30 frames before A, against 80 in Launch, so the car leaves
		// before green.
		game.Play(ToLine + "\ndown M\nframes 30\nkey A\nframes 200");
		string screen = game.Screen();
		Assert.Contains("lane1_speed_text: FOUL START", screen);
		Assert.Contains("lane1_race_over_et: No bonus", screen);
		// Money stays at the starting 33000 because a foul earns nothing.
		Assert.Contains("money_text: $33000", screen);
	}

	[Fact]
	public void ManualGearboxShiftsOnS()
	{
		Game game = new Game();
		// The only difference from the other runs is the A pressed on the main menu before ToLine.
		// With it the car stays in first gear until S is pressed.
		game.Play("key A\n" + ToLine + "\ndown M\nframes 80\nkey A\nframes 120");
		Assert.Equal(1, Car(game).gear);
		game.Play("key S\nframes 5");
		Assert.Equal(2, Car(game).gear);
	}

	[Fact]
	public void NitrousKeyWorksOnlyWhenNitrousIsBought()
	{
		Game game = new Game();
		// N is held right after the launch. Without the part the car does not fire nitrous.
		game.Play(ToLine + "\ndown M\nframes 80\nkey A\ndown N\nframes 5");
		Assert.False(Car(game).doing_nitrous);
		// Setting this pref marks the nitrous part as bought. Restart makes the new run read it.
		PlayerPrefs.SetInt("part_bought[0][0][0][3]", 1);
		game.Restart();
		game.Play(ToLine + "\ndown M\nframes 80\nkey A\ndown N\nframes 5");
		Assert.True(Car(game).doing_nitrous);
	}

	[Fact]
	public void CameraKeysChangeViewLockAndZoomAndTheLockedViewIsKept()
	{
		Game game = new Game();
		game.Play(ToLine);
		// Presses E until cam_type reaches 2, from whatever value the run started with.
		for (int cam = game.Field<int>("cam_type"); cam < 2; cam++) game.Play("key E");
		game.Play("key G\nkey E\ndown K\nframes 50\nup K");
		Assert.Equal(3, game.Field<int>("cam_type"));
		Assert.Equal(34f, game.Field<float>("zoomOut"));
		// Holding O for 10 frames takes zoomOut from 34 to 24, one unit per frame.
		game.Play("down O\nframes 10\nup O");
		Assert.Equal(24f, game.Field<float>("zoomOut"));
		game.Play(Launch + "\ntap 0.75 0.4\nframes 10");
		Assert.Contains("lane1_speed_text: BURNOUT", game.Screen());
		Assert.Equal(3, game.Field<int>("cam_type"));
		Assert.Contains("cam_lock\t1", game.Play("prefs"));
		game.Restart();
		game.Play(ToLine);
		// The locked view from the last run is restored after a restart, because cam_lock was
		// saved as 1.
		Assert.Equal(3, game.Field<int>("cam_type"));
	}

	[Fact]
	public void TutorialHintsClearWithGasAndClutchAndTheTapKeepsThemAway()
	{
		Game game = new Game();
		game.Play("frames 30\nkey E\nframes 10\nkey P\nframes 10");
		Assert.True(game.Field<bool>("tutorial_run"));
		game.Play("down M\nframes 20");
		// Holding the gas moves the tutorial to its second step (index 1), and A then ends it.
		Assert.Equal(1, game.Field<int>("tutorial_step"));
		game.Play("key A");
		Assert.False(game.Field<bool>("tutorial_run"));
		game.Play("tap 0.45 0.5");
		game.Restart();
		game.Play("frames 30\nkey E\nframes 10\nkey P\nframes 10");
		Assert.False(game.Field<bool>("tutorial_run"));
		// On the next run the tutorial is off and the gas hint is moved out of view, at x = 10000.
		Assert.Equal(10000f, game.Script.tutorial_gas.transform.position.x);
	}
}
