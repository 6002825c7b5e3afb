/*
 * Tests for the dragster car component, run through the Host frame loop. A helper builds a
 * practice player car. One test holds the clutch and gas over 100 frames and expects engine rpm
 * and tyre temperature to rise. The other marks a part as bought in PlayerPrefs and expects every
 * horsepower slot to go up.
 */
using UnityEngine;
using Xunit;

public class CarTests
{
	// Built the way LoadDragster and a practice StartRace build the player's car.
	static DragsterController Car(int dC, int dI)
	{
		GameObject go = new GameObject("dragster~0");
		DragsterController car = go.AddComponent<DragsterController>();
		go.AddComponent<AudioSource>();
		car.lane = 0;
		car.DragsterClass = dC;
		car.DragsterIndex = dI;
		car.menu = false;
		car.SetDragster(1);
		car.practice = true;
		car.SetDragster(0);
		car.running = true;
		car.Show();
		return car;
	}

	[Fact]
	public void ClutchInAndGasHeldRevsTheEngineAndHeatsTheTyres()
	{
		Host.Reset();
		DragsterController car = Car(0, 0);
		// One frame runs before the baseline is read, so the baseline is taken after the car's
		// first update rather than straight from setup.
		Host.Frame();
		float rpm = car.EngineRpm, tyre = car.tire_temp;
		car.clutch = true; car.clutch_amt = 1;
		car.do_idle = false; car.gas = true; car.accel_amt = 1; car.ThrottlePosition = 60f;
		for (int i = 0; i < 100; i++) Host.Frame();
		Assert.Empty(Host.Exceptions);
		Assert.True(car.EngineRpm > rpm, "rpm " + rpm + " -> " + car.EngineRpm);
		Assert.True(car.tire_temp > tyre, "tyre " + tyre + " -> " + car.tire_temp);
	}

	[Fact]
	public void BoughtPartRaisesHorsepowerAtItsRpmSlots()
	{
		Host.Reset();
		DragsterController car = Car(0, 0);
		// The array is cloned so the comparison still holds if SetHorsePower rewrites the same
		// array in place.
		float[] before = (float[])car.hp_map.Clone();
		PlayerPrefs.SetInt("part_bought[0][0][0][0]", 1);
		car.SetHorsePower();
		// Each of the first 11 slots must rise strictly, not just one of them.
		for (int k = 0; k < 11; k++) Assert.True(car.hp_map[k] > before[k], "slot " + k);
	}
}
