using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CrashSensorTests
{
	static GameObject Body(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Rigidbody>();
		return go;
	}

	[Fact]
	public void CollisionWithGuardRailCrashesAndLeavingClearsContactButNotCrash()
	{
		Host.Reset();
		GameObject car = new GameObject("car");
		dr_collider sensor = car.AddComponent<dr_collider>();
		Collision rail = new Collision(Body("guard_rail").GetComponent<Rigidbody>());

		Host.Collide(car, "OnCollisionEnter", rail);
		Assert.True(sensor.crashed && sensor.on_track && sensor.hit_track);

		Host.Collide(car, "OnCollisionExit", rail);
		Assert.True(sensor.crashed);
		Assert.False(sensor.on_track || sensor.hit_track);
	}

	[Fact]
	public void TriggerFromOwnPartsOrTrackChangesNothing()
	{
		Host.Reset();
		GameObject car = new GameObject("car");
		dr_collider sensor = car.AddComponent<dr_collider>();
		foreach (string part in new[] { "wheel_fl", "motor", "engine_ram", "track", "terrain" })
		{
			GameObject go = Body(part);
			Host.Collide(car, "OnTriggerEnter", go.AddComponent<BoxCollider>());
		}
		Assert.False(sensor.crashed || sensor.on_track || sensor.hit_track);
	}
}
