/*
 * Checks that a first run with no input shows the main menu, the starting $33000, zero points and
 * no exceptions.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FreshStartShowsTheMainMenuWithStartingMoney()
	{
		Game game = new Game();
		game.Play("frames 30");
		string screen = game.Screen();
		Assert.Empty(Host.Exceptions);
		Assert.Contains("canvases: bg_ui menubutton_ui main_ui", screen);
		Assert.Contains("money_text: $33000", screen);
		Assert.Contains("main_points: PTS: 0", screen);
	}
}
