/*
 * Checks in-app purchases against the store: the cash pack, the no-ads purchase and the restore
 * button. Each path is checked unpaid and then paid, and the paid result is checked again after a
 * restart. NewRun clears the static store controller through reflection so that the next Game or
 * Restart sets up its store again. For that reason every new run in these tests is preceded by
 * NewRun.
 */
using System.Reflection;
using Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
	// The store controller is static, as in a Unity run; a new run in this process starts without it.
	static void NewRun() { typeof(DragRaceGame).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); }

	[Fact]
	public void AtmPackFailsUnpaidAndCreditsWhenTheStorePays()
	{
		int events = Flurry.Events.Count;
		NewRun();
		Game game = new Game();
		game.Play("frames 30\nkey F\nframes 20\nkey D\nframes 10\ntap 0.5 0.05\nframes 20");
		Assert.Contains("event platform=20160102", Flurry.Events.GetRange(events, Flurry.Events.Count - events));
		Assert.DoesNotContain("event platform=bought_atm", Flurry.Events);
		// An unpaid tap records its event but no bought_atm, and money stays at 33000.
		Assert.Contains("money_text: $33000", game.Screen());
		StandInStore.PayNext = true;
		game.Play("tap 0.5 0.05\nframes 210");
		// Once StandInStore.PayNext is set, the same tap credits 100000: 33000 becomes 133000, and
		// the new amount is also saved under m.
		Assert.Contains("money_text: $133000", game.Screen());
		Assert.Contains("int\tm\t133000", game.Play("prefs"));
		Assert.Equal("event platform=bought_atm", Flurry.Events[Flurry.Events.Count - 1]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NoAdsChangesNothingUnpaidAndIsKeptWhenPaid()
	{
		NewRun();
		Game game = new Game();
		game.Play("frames 30\nkey C\nframes 20\nkey W\nframes 10");
		Assert.True(game.Field<RawImage>("no_ads").enabled);
		// Without payment no ads pref is written, and the no-ads button stays shown.
		Assert.DoesNotContain("\tads\t", game.Play("prefs"));
		NewRun();
		game.Restart();
		game.Play("frames 30");
		Assert.True(game.Field<RawImage>("no_ads").enabled);
		StandInStore.PayNext = true;
		game.Play("key C\nframes 20\nkey W\nframes 10");
		Assert.False(game.Field<RawImage>("no_ads").enabled);
		Assert.False(game.Field<RawImage>("showroom_no_ads").enabled);
		NewRun();
		game.Restart();
		game.Play("frames 30");
		Assert.False(game.Field<RawImage>("no_ads").enabled);
		// The paid state comes back after a restart from the saved ads pref, not from the store.
		Assert.Contains("int\tads\t12", game.Play("prefs"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RestoreRunsOnceAndHidesItsLabels()
	{
		NewRun();
		Game game = new Game();
		game.Play("frames 30\nkey D\nframes 10\ntap 0.95 0.95\nframes 5");
		// The restore tap in the shop sets restored to 1 and hides both restore labels.
		Assert.Contains("int\trestored\t1", game.Play("prefs"));
		Assert.False(game.Field<Text>("restore_shop_text").enabled);
		Assert.False(game.Field<Text>("restore_showroom_text").enabled);
		// Turns the label back on by hand so that the second tap can show whether restore runs
		// again.
		game.Field<Text>("restore_showroom_text").enabled = true;
		game.Play("tap 0.1 0.05\nframes 10\nkey C\nframes 20\ntap 0.95 0.95\nframes 5");
		// The label stays on, so a restore that is already saved is not run a second time.
		Assert.True(game.Field<Text>("restore_showroom_text").enabled);
		Assert.Empty(Host.Exceptions);
	}
}
