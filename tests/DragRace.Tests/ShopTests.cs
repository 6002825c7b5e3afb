/*
 * Checks the shop: buying parts, motors, tyres and nitrous, repairs, the dyno and auto practice.
 * The money, the car's hp map and the saved prefs are compared, often again after a restart.
 * InShop writes a tab-separated prefs file, starts a Game on it and opens the shop with D. Car
 * reads the menu car that the shop changes. Taps pick a shop item by its screen position and keys
 * stand for the same buttons. Restart checks that each change was stored.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	// A game on a prefs file that starts with these lines ("kind\tkey\tvalue"), in the shop.
	static Game InShop(string prefs = "")
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, prefs);
		Game game = new Game(file);
		game.Play("frames 30\nkey D\nframes 5");
		return game;
	}

	static DragsterController Car(Game game) { return game.Field<DragsterController>("menudrs"); }

	[Fact]
	public void BuyingAPartChargesItAddsPowerAndTheVisiblePartAndStaysBought()
	{
		Game game = InShop();
		// The power at map entry 10 is taken before the buy, so the increase can be checked.
		float hp = Car(game).hp_map[10];
		string screen = game.Play("tap 0.125 0.3\ntap 0.125 0.7\nframes 20\nscreen");
		Assert.Contains("part_selected_cost[0]: equipped", screen);
		// The part costs 3000: 33000 becomes 30000.
		Assert.Contains("money_text: $30000", screen);
		Assert.True(Car(game).hp_map[10] > hp);
		Assert.True(Car(game).engine_ram.activeSelf);
		game.Restart();
		// After a restart the part still reads equipped once D and then E reopen the list.
		Assert.Contains("part_selected_cost[0]: equipped", game.Play("frames 30\nkey D\nframes 5\nkey E\nframes 5\nscreen"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void APartOrMotorTheMoneyDoesNotCoverIsRefused()
	{
		Game game = InShop("int\tm\t2000\n");
		string screen = game.Play("tap 0.625 0.3\ntap 0.375 0.7\nframes 20\nkey N\nframes 5\ntap 0.6 0.3\ntap 0.375 0.7\nframes 20\nscreen");
		Assert.Contains("money_text: $2000", screen);
		Assert.Contains("engine_cost[1]: $12000", screen);
		// -1 in part_bought marks a part not bought.
		Assert.Equal(-1, Car(game).part_bought[2][1]);
	}

	[Fact]
	public void KeysBuyNoPartOnTheCategoryListNorAMotorOrTyreTheMoneyDoesNotCover()
	{
		Game game = InShop("int\tm\t200\n");
		// With only $200, these keys leave money, motors and tyres unchanged.
		string screen = game.Play("key H\nframes 5\nkey N\nframes 5\nkey T\nframes 5\nkey I\nframes 20\nkey R\nframes 5\nkey U\nframes 20\nscreen");
		Assert.Contains("money_text: $200", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("motor_bought[0][0][1]", 0));
		Assert.Equal(0, game.Field<int[]>("tire_amount")[0]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RepairChargesItsPriceAndTheNextBuyChargesOnlyItsOwn()
	{
		Game game = InShop("float\tpart_condition[0][0][1]\t0.5\n");
		// A part at condition 0.5 costs $625 to repair.
		Assert.Contains("damage_cost: $625", game.Screen());
		string screen = game.Play("tap 0.875 0.7\nframes 20\ntap 0.125 0.3\ntap 0.125 0.7\nframes 20\nscreen");
		// Only the repair and the 3000 part are charged: 33000 − 625 − 3000 = 29375.
		Assert.Contains("money_text: $29375", screen);
		Assert.False(Car(game).is_damage);
		Assert.Equal(1f, PlayerPrefs.GetFloat("part_condition[0][0][1]", 0f));
	}

	[Fact]
	public void DynoRunDrawsTheCurveSavesItAndShowsItAsTheLastRunNextTime()
	{
		Game game = InShop();
		string screen = game.Play("key N\nframes 5\ntap 0.125 0.3\nwait 7\ntap 0.125 0.3\nframes 20\nscreen");
		// A dyno run costs $500.
		Assert.Contains("money_text: $32500", screen);
		Assert.Contains("graph_rpm: RPM: 9899", screen);
		int hp = PlayerPrefs.GetInt("last_dyno_max_hp[0][0]", 0);
		Assert.Contains("graph_hp: MAX HP: " + hp, screen);
		Assert.True(game.Field<RawImage[]>("graph_bar")[98].enabled);
		// No earlier run is shown before the first dyno result is saved.
		Assert.Null(game.Field<GameObject[]>("last_graph_bar_go")[50]);
		float[] pct = game.Field<float[]>("graph_bar_pct");
		// At bars 5 and 35, halfway between map entries, the bar is the average of the two
		// neighbouring entries divided by 11000.
		Assert.Equal((Car(game).hp_map[3] + Car(game).hp_map[4]) / 22000f, pct[35], 4);
		Assert.Equal((Car(game).hp_map[0] + Car(game).hp_map[1]) / 22000f, pct[5], 4);
		game.Restart();
		game.Play("frames 30\nkey D\nframes 5\nkey N\nframes 5\nkey E\nframes 5");
		// After a restart the saved run is drawn as the last run.
		Assert.NotNull(game.Field<GameObject[]>("last_graph_bar_go")[50]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MotorTyreAndNitrousAreChargedFittedAndSaved()
	{
		Game game = InShop("int\tpart_bought[0][0][0][3]\t1\nfloat\tnitrous_amount\t0.5\n");
		string screen = game.Play("key N\nframes 5\ntap 0.6 0.3\ntap 0.375 0.7\nframes 40\nkey P\ntap 0.375 0.3\ntap 0.1667 0.7\nframes 10\n"
			+ "tap 0.85 0.3\nframes 10\ntap 0.85 0.3\nframes 10\nscreen");
		Assert.Contains("tire_cost[0]: $800(1)", screen);
		Assert.Contains("p_name[3]: FULL", screen);
		// 33000 − 12000 for the motor − 800 for one tyre leaves 20200. The nitrous fill takes the
		// other 50.
		Assert.Contains("money_text: $20150", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("motor_bought[0][0][3]", 0));
		game.Restart();
		game.Play("frames 30");
		// After a restart the fitted motor, the tyre count and the full nitrous are all loaded
		// from the prefs.
		Assert.Equal(1, Car(game).m_type);
		Assert.Equal(1, game.Field<int[]>("tire_amount")[0]);
		Assert.Equal(1f, PlayerPrefs.GetFloat("nitrous_amount", 0f));
		Assert.Contains("engine_cost[1]: equipped", game.Play("key D\nframes 5\nkey N\nframes 5\ntap 0.6 0.3\nframes 5\nscreen"));
	}

	[Fact]
	public void AutoPracticePaysOnceOnTheMainMenuAfterItsTime()
	{
		Game game = InShop();
		Assert.Contains("auto_practice_text: 1 HOUR", game.Play("tap 0.5 0.95\ntap 0.25 0.7\nframes 3\nscreen"));
		// Setting auto practice pays nothing on going back to the menu.
		Assert.Contains("money_text: $33000", game.Play("tap 0.1 0.05\nframes 30\nscreen"));
		double start = double.Parse(PlayerPrefs.GetString("auto_practice_time", ""));
		// Moves the saved start time 3601 seconds back, just past the hour.
		PlayerPrefs.SetString("auto_practice_time", (start - 3601) + "");
		game.Restart();
		// The restart pays 15000 once: 33000 + 15000 = 48000.
		Assert.Contains("money_text: $48000", game.Play("frames 40\nscreen"));
		game.Restart();
		// A second restart pays nothing more.
		Assert.Contains("money_text: $48000", game.Play("frames 40\nscreen"));
	}
}
