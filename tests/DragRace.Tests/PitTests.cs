using UnityEngine;
using Xunit;

public class PitTests
{
	// A fresh game whose car has worn parts and tyres, the nitrous part with a near-empty tank,
	// and `sets` street radial sets in stock (twice as many slicks).
	static Game Worn(int money, int sets)
	{
		Game game = new Game();
		PlayerPrefs.SetInt("m", money);
		PlayerPrefs.SetFloat("part_condition[0][0][0]", 0.5f);
		PlayerPrefs.SetFloat("part_condition[0][0][1]", 0.5f);
		PlayerPrefs.SetInt("part_bought[0][0][0][3]", 1);
		PlayerPrefs.SetFloat("nitrous_amount", 0.2f);
		PlayerPrefs.SetInt("tire_amount[0]", 2 * sets);
		PlayerPrefs.SetInt("tire_amount[1]", sets);
		PlayerPrefs.SetFloat("tire_condition[0][0]", 0.3f);
		game.Restart();
		return game;
	}

	static DragsterController Car(Game game)
	{
		return game.Field<DragsterController[]>("racers")[game.Field<int>("playerIndex")];
	}

	[Fact]
	public void BracketPitRepairsFitsTyresRefillsNitrousAndTheHeatUsesThem()
	{
		Game game = Worn(33000, 1);
		game.Play("frames 10\nkey E\nframes 10\nkey L\nframes 20\ntap 0.1 0.05\nframes 10");
		Assert.Contains("canvases: bg_ui menubutton_ui pit_ui", game.Screen());
		// Repair parts 0 and 1, a full part 3 (no charge), fit the street radials, refill nitrous.
		game.Play("tap 0.1 0.8\nframes 5\ntap 0.1 0.3\nframes 5\ntap 0.5 0.3\nframes 5\ntap 0.9 0.4\nframes 5\ntap 0.75 0.8\nframes 200");
		string screen = game.Screen();
		Assert.Contains("money_text: $32820", screen);
		Assert.Contains("pit_cost[5]: (0)", screen);
		Assert.Contains("pit_tire_amt_alt[0]: (2)", screen);
		game.Play("tap 0.8 0.05\nframes 20");
		Assert.Contains("canvases: play_ui", game.Screen());
		DragsterController car = Car(game);
		Assert.Equal(0.6f, car.part_condition[0], 3);
		Assert.Equal(0.6f, car.part_condition[1], 3);
		Assert.Equal(1, car.t_type);
		Assert.Equal(1f, car.tire_condition);
		Assert.Equal(1f, car.nitrous_amount);
		Assert.Equal(0, PlayerPrefs.GetInt("tire_amount[1]"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PracticePitChargesNothingWithoutMoneyOrStockAndReturnsToTheRun()
	{
		Game game = Worn(100, 0);
		game.Play("frames 10\nkey E\nframes 10\nkey P\nframes 60\nkey P\nframes 5");
		Assert.Contains("pit_ui", game.Screen());
		// Part 1 needs more than $150; no tyre set is in stock.
		game.Play("tap 0.1 0.3\nframes 10\ntap 0.75 0.4\nframes 5\ntap 0.5 0.05\nframes 5");
		Assert.Contains("canvases: play_ui", game.Screen());
		Assert.Contains("money_text: $100", game.Screen());
		DragsterController car = Car(game);
		Assert.Equal(0.5f, car.part_condition[1], 3);
		Assert.Equal(0.3f, car.tire_condition, 3);
	}
}
