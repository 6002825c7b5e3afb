/*
 * Drives the menus with scripted keys, taps and frame counts through Game, then checks the screen
 * dump. Canvases reads the dump's second line as the list of active canvases. Labels only needs
 * each text to appear somewhere in the dump. The tests cover round trips between screens, a
 * quality setting that survives Restart, and driving settings, set from two screens, that reach
 * the next race's car.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static string Canvases(Game game) { return game.Screen().Split('\n')[1]; }

	static void Labels(Game game, params string[] labels)
	{
		string screen = game.Screen();
		foreach (string label in labels) Assert.Contains(label, screen);
	}

	[Fact]
	public void EachKeyAndTapReachesItsScreenAndItsWayBackReturnsToMain()
	{
		Game game = new Game();
		game.Play("frames 30");
		// Each row holds three entries: the input that opens a screen, the canvas expected there,
		// and the input that leads back. The R trip is listed twice, so reopening that screen is
		// also checked.
		string[,] trips = {
			{ "key E", "season_ui", "key M" }, { "tap 0.25 0.8", "season_ui", "tap 0.05 0.05" },
			{ "key D", "shop_ui", "tap 0.05 0.05" }, { "tap 0.25 0.5", "shop_ui", "tap 0.05 0.05" },
			{ "key C", "showroom_ui", "tap 0.1 0.05" }, { "tap 0.35 0.2", "showroom_ui", "tap 0.1 0.05" },
			{ "key V", "settings_ui", "key D" }, { "key R", "net_ui", "tap 0.05 0.05" }, { "key R", "net_ui", "tap 0.05 0.05" } };
		for (int i = 0; i < trips.GetLength(0); i++)
		{
			game.Play(trips[i, 0] + "\nframes 3");
			// The error count is taken after the opening frames, so the settle frames and the way
			// back must add no exceptions.
			int errors = Host.Exceptions.Count;
			game.Play("frames 10");
			Assert.Contains(trips[i, 1], Canvases(game));
			Assert.Equal(errors, Host.Exceptions.Count);
			game.Play(trips[i, 2] + "\nframes 3");
			Assert.Contains("main_ui", Canvases(game));
			Assert.Equal(errors, Host.Exceptions.Count);
		}
	}

	[Fact]
	public void QualityCyclesFromKeyAndCornerTapIsSavedAndTeamPageOpens()
	{
		Game game = new Game();
		game.Play("frames 30\nkey I\nkey I\nkey I\nkey I");
		Labels(game, "quality_level: best");
		game.Play("tap 0.9 0.05");
		Labels(game, "quality_level: very low");
		Assert.Contains("OpenURL: https://www.facebook.com/sample.team.page/", game.Play("tap 0.1 0.2"));
		Assert.Contains("main_ui", Canvases(game));
		// After Restart, very low is still shown, so the quality setting was saved rather than
		// held only in memory.
		game.Restart();
		game.Play("frames 5");
		Labels(game, "quality_level: very low");
	}

	[Fact]
	public void DrivingSettingsToggleOnMainAndSettingsAreKeptAndTakenByTheNextCar()
	{
		Game game = new Game();
		game.Play("frames 30\ntap 0.6 0.5\ntap 0.6 0.5\nkey Q\ntap 0.72 0.5\nkey Z");
		Labels(game, "main_setting_text[0]: ON", "main_setting_text[1]: MAN", "main_setting_text[2]: PRO");
		game.Restart();
		game.Play("frames 30");
		Assert.True(game.Field<bool>("steer_touched_off"));
		Labels(game, "main_setting_text[0]: ON", "main_setting_text[1]: MAN", "main_setting_text[2]: PRO");
		game.Play("key V\nframes 3\ntap 0.5 0.2");
		Labels(game, "settings_steer: ON", "settings_shift: MANUAL", "settings_tree: PRO");
		game.Play("key S\ntap 0.5 0.6\ntap 0.5 0.4");
		Labels(game, "settings_steer: OFF", "settings_shift: AUTO", "settings_tree: STANDARD");
		game.Play("tap 0.9 0.05\nframes 3");
		Labels(game, "main_setting_text[0]: OFF", "main_setting_text[1]: AUT", "main_setting_text[2]: STD");
		game.Play("key E\nframes 3\nkey P\nframes 10");
		DragsterController car = game.Field<DragsterController[]>("racers")[game.Field<int>("playerIndex")];
		// The car reflects the last choices made on the settings screen: steering off, automatic
		// shifting, and the standard tree instead of pro.
		Assert.False(car.steering || !car.automatic || game.Field<bool>("pro_tree"));
	}
}
