/*
 * Checks showroom purchases. A bought car is charged, saved, used in the next race and shown as
 * owned after a restart. The starter can be chosen again without paying, and a car the money does
 * not cover is refused. The tests step through the showroom with keys and taps and read the
 * screen, the prefs and the fields of the selected cars.
 */
using UnityEngine;
using Xunit;

public class ShowroomTests
{
	[Fact]
	public void BoughtCarRacesIsKeptAndTheStarterCanBeChosenAgain()
	{
		Game game = new Game();
		game.Play("frames 30\nkey C\nframes 20\nkey N\nframes 5\nkey G\nframes 60\nkey K\nframes 5");
		Assert.Contains("showroom_name[2]: BRACKET BIKE II", game.Screen());
		Assert.Contains("showroom_action_text[2]: OK", game.Screen());
		// The bike costs $19500: 33000 − 19500 = 13500.
		Assert.Contains("money_text: $13500", game.Screen());
		Assert.Contains("int\tdr_paint_scheme[1][2]\t1", game.Play("prefs"));
		game.Play("tap 0.1 0.05\nframes 10\nkey D\nframes 10");
		Assert.Equal(2, game.Field<DragsterController>("menudrs").DragsterIndex);
		game.Play("key W\nframes 10\nkey P\nframes 30");
		DragsterController car = game.Field<DragsterController[]>("racers")[game.Field<int>("playerIndex")];
		// The race uses class 1, index 2, the bike that was bought.
		Assert.Equal((1, 2), (car.DragsterClass, car.DragsterIndex));
		game.Restart();
		game.Play("frames 30\nkey C\nframes 20");
		Assert.Contains("showroom_name[2]: BRACKET BIKE II", game.Screen());
		Assert.Contains("showroom_action_text[2]: OK", game.Screen());
		Assert.Equal(1, game.Field<DragsterController[][]>("showroomdrs")[1][2].dragster_t_index);
		// Going back to the starter charges nothing, and my_dC is saved as 0.
		game.Play("tap 0.05 0.7\nframes 5\nkey E\nframes 10");
		Assert.Contains("showroom_action_text[0]: OK", game.Screen());
		Assert.Contains("money_text: $13500", game.Screen());
		Assert.Contains("int\tmy_dC\t0", game.Play("prefs"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CarTheMoneyDoesNotCoverIsRefused()
	{
		Game game = new Game();
		game.Play("frames 30\nkey C\nframes 20\nkey N\nkey N\nkey N\nkey N\nkey N\nkey N\nframes 5\nkey E\nframes 30");
		// At $48200 the car is more than the $33000 held, so the buy is refused and the class
		// stays 0.
		Assert.Contains("showroom_cost[0]: $48200", game.Screen());
		Assert.Contains("money_text: $33000", game.Screen());
		Assert.DoesNotContain("dr_bought[6]", game.Play("prefs"));
		Assert.Equal(0, game.Field<int>("MyClass"));
	}
}
