/*
 * Tests for dr_collider, which turns collision and trigger callbacks into crashed, on_track and
 * hit_track flags. Each test puts the sensor on a bare car object, sends it a callback name with a
 * Collision or Collider through Host.Collide, and reads the flags back. The cases cover a named
 * body, a static collider, triggers from the car's own parts or the track, and a collider whose
 * Rigidbody sits on its parent.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CrashSensorTests
{
	/// <summary>
	/// The Rigidbody gives the other side of the contact a body, so the sensor can see this
	/// object's name through it.
	/// </summary>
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
		// crashed stays latched after the exit, while the two contact flags clear.
		Assert.True(sensor.crashed);
		Assert.False(sensor.on_track || sensor.hit_track);
	}

	[Fact]
	public void CollisionWithStaticColliderWithoutRigidbodyCrashesAndStayFollowsItsName()
	{
		Host.Reset();
		GameObject car = new GameObject("car");
		dr_collider sensor = car.AddComponent<dr_collider>();
		// The wall has no Rigidbody, so this call exercises the collider-only path. It crashes and
		// sets hit_track but leaves on_track false.
		Host.Collide(car, "OnCollisionEnter", new Collision(new GameObject("wall").AddComponent<BoxCollider>()));
		Assert.True(sensor.crashed && sensor.hit_track && !sensor.on_track);

		GameObject track = new GameObject("track");
		track.transform.position = new Vector3(0f, 0f, 40f);
		Host.Collide(car, "OnCollisionStay", new Collision(track.AddComponent<BoxCollider>()));
		Assert.True(sensor.on_track);
		// col_pos follows the stayed collider's position, which is 40 from the track set above.
		Assert.Equal(40f, sensor.col_pos.z);
		Assert.Empty(Host.Exceptions);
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
		// A second terrain without a Rigidbody covers the ignore rule when there is no body to
		// read a name from.
		Host.Collide(car, "OnTriggerEnter", new GameObject("terrain").AddComponent<BoxCollider>());
		Assert.False(sensor.crashed || sensor.on_track || sensor.hit_track);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TriggerFromColliderWhoseRigidbodyIsOnItsParentCrashesByTheParentsName()
	{
		Host.Reset();
		GameObject car = new GameObject("car");
		dr_collider sensor = car.AddComponent<dr_collider>();
		GameObject post = new GameObject("post");
		post.transform.parent = Body("guard_rail").transform;
		Host.Collide(car, "OnTriggerEnter", post.AddComponent<BoxCollider>());
		Assert.True(sensor.crashed && sensor.on_track && sensor.hit_track);
	}
}
