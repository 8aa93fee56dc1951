/*
 * Runs each script by hand in the shared scene, calling Update before LateUpdate in each frame as
 * Program does. Most tests set Time.deltaTime first because it is static state shared by all
 * tests. The roads are 100 units long with points 25 apart along x, so a tenth of a road is 10
 * units. Each test checks a script through the fields, transforms and components it changes.
 */
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// Each road starts at x = start in world space, so Road(100) continues where Road(0) ends.
	/// </summary>
	static PathSystem Road(float start)
	{
		return Scene.Road(new Vector3(start, 0, 0), new Vector3(0, 0, 0), new Vector3(25, 0, 0), new Vector3(50, 0, 0), new Vector3(75, 0, 0), new Vector3(100, 0, 0));
	}

	/// <summary>
	/// One engine frame for the follower alone; the crash-pause test shows that LateUpdate must run
	/// before a paused car moves again.
	/// </summary>
	static void Frames(PathSystemFollower follower, int count)
	{
		for (int i = 0; i < count; i++)
		{
			follower.Update();
			follower.LateUpdate();
		}
	}

	[Fact]
	public void A_car_is_snapped_onto_the_road_and_follows_it_at_its_speed()
	{
		Time.deltaTime = 0.02f;
		// The car starts 2 units off the road and faces +z, across it; Start is expected to snap
		// it onto the road to within 1 unit.
		PathSystemFollower car = Scene.Car(Road(0), new Vector3(20, 0, 2), Quaternion.identity);
		PathFollowerBridge bridge = car.gameObject.AddComponent<PathFollowerBridge>();
		car.Start();
		Scene.Near(new Vector3(20, 0, 0), car.transform.position, 1);
		// 100 frames of 0.02 s make 2 s, and the 20 units from x 20 to 40 match the speed of 10
		// the bridge reports; the car ends facing along +x.
		Frames(car, 100);
		Scene.Near(new Vector3(40, 0, 0), car.transform.position, 0.5f);
		Scene.Near(Vector3.right, car.transform.forward, 0.01f);
		Assert.Equal(10f, bridge.speed);
	}

	[Fact]
	public void A_car_passes_from_one_path_system_to_the_next()
	{
		Time.deltaTime = 0.02f;
		PathSystem first = Road(0);
		PathSystem second = Road(100);
		first.nextSystem = second;
		second.prevSystem = first;
		// The lane runs from point 2 (x 50) to point 4 (x 100), the end of the first road, and
		// bows out through z 8.
		Scene.Lane(first, 2, 4, new Vector3(75, 0, 8));
		PathSystemFollower car = Scene.Car(first, new Vector3(90, 0, 0), Quaternion.LookRotation(Vector3.right));
		car.Start();
		// Set after Start so the car is on the lane when it reaches the end of the system;
		// crossing into the second system must put it back on the main path, channel -1.
		car.channel = 0;
		Frames(car, 100);
		Assert.Same(second, car.path);
		Assert.Equal(-1, car.channel);
		Scene.Near(new Vector3(110, 0, 0), car.transform.position, 0.5f);
	}

	[Fact]
	public void Project_chooses_the_nearest_lane_and_the_direction_the_car_faces()
	{
		Time.deltaTime = 0.02f;
		PathSystem road = Road(0);
		Scene.Lane(road, 1, 3, new Vector3(50, 0, 8));
		PathSystemFollower car = Scene.Car(road, new Vector3(45, 0, 8), Quaternion.LookRotation(new Vector3(-1, 0, 0)));
		// The car faces -x, so Project places it on the nearer lane, channel 0, and sets it to
		// travel against the path, followDirection -1.
		car.Project(car.transform.position, 40, false);
		Assert.Equal(0, car.channel);
		Assert.Equal(-1, car.followDirection);
		Assert.True(car.transform.position.z > 7, $"{car.transform.position} {car.GetPercent()}");
		// The car may not change channel while it is on the lane. After 150 frames carry it back
		// past the lane's start at x 25 onto the main road at z 0, it may.
		Assert.False(car.CanChangeChannel());
		Frames(car, 150);
		Assert.True(car.transform.position.x < 25, $"{car.transform.position} {car.GetPercent()}");
		Assert.Equal(0, car.transform.position.z, 2);
		Assert.True(car.CanChangeChannel());
		car.transform.position = new Vector3(60, 0, 1);
		// At x 60 the main road is one unit away and nearer than the lane, so Project picks
		// channel -1.
		car.Project(car.transform.position, 40, false);
		Assert.Equal(-1, car.channel);
	}

	[Fact]
	public void Advance_moves_a_distance_along_the_systems_and_is_done_at_the_end_of_the_last()
	{
		PathSystem first = Road(0);
		PathSystem second = Road(100);
		first.nextSystem = second;
		second.prevSystem = first;
		Scene.Lane(first, 2, 4, new Vector3(75, 0, 8));
		PathSystemFollower car = Scene.Car(first, Vector3.zero, Quaternion.LookRotation(Vector3.right));
		car.SetPath(first, 0);
		// Advance takes a distance, here 30 units of the 100-unit first road, and returns the
		// percent reached, 0.3.
		Assert.Equal(0.3f, car.Advance(30, 0.01f), 3);
		Scene.Near(new Vector3(30, 0, 0), car.transform.position);
		Assert.False(car.IsDone());
		car.channel = 0;
		// 1000 units overrun both systems, 200 units in all. The car crosses to the second system,
		// returns to the main path and stops at its end, x 200, with percent 1.
		Assert.Equal(1f, car.Advance(1000, 0.01f));
		Assert.Same(second, car.path);
		Assert.Equal(-1, car.channel);
		Scene.Near(new Vector3(200, 0, 0), car.transform.position);
		Assert.True(car.IsDone());
		car.SetPath(second, 0);
		// A 0.5-unit move from the start of the second system is expected to report 0 and leave
		// the car on that system.
		Assert.Equal(0f, car.Advance(0.5f, 0.01f));
		Assert.Same(second, car.path);
	}

	[Fact]
	public void A_car_touching_another_ahead_pauses_until_late_update()
	{
		Time.deltaTime = 0.02f;
		PathSystem road = Road(0);
		// Both cars face +x, so the car at x 20 is behind the one at x 24.
		PathSystemFollower behind = Scene.Car(road, new Vector3(20, 0, 0), Quaternion.LookRotation(Vector3.right));
		PathSystemFollower ahead = Scene.Car(road, new Vector3(24, 0, 0), Quaternion.LookRotation(Vector3.right));
		behind.Start();
		behind.OnCollisionStay(new Collision(ahead.gameObject));
		ahead.OnCollisionStay(new Collision(behind.gameObject));
		// Only the car that touches another car ahead of it pauses; the collision reported to the
		// car ahead leaves that car moving.
		Assert.True(behind.crashPause);
		Assert.False(ahead.crashPause);
		Vector3 stopped = behind.transform.position;
		behind.Update();
		Assert.Equal(stopped, behind.transform.position);
		// LateUpdate lifts the pause, so the next Update moves the car forward again.
		behind.LateUpdate();
		behind.Update();
		Assert.True(behind.transform.position.x > stopped.x);
	}

	[Fact]
	public void A_crash_throws_the_car_off_its_path()
	{
		GameObject car = new GameObject();
		PathSystemFollower follower = car.AddComponent<PathSystemFollower>();
		follower.autoMove = true;
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		CarCrashBridge bridge = car.AddComponent<CarCrashBridge>();
		CarCrasher crasher = car.AddComponent<CarCrasher>();
		crasher.Start();
		crasher.Update();
		Assert.True(body.isKinematic);
		bridge.impact = true;
		bridge.crashVelocity = new Vector3(0, 0, 30);
		// This update consumes the impact, stops path following and hands the car to physics. The
		// velocity (0,10,30) is the crash velocity plus 10 upward, and a spin of more than 29 is
		// added.
		crasher.Update();
		Assert.False(bridge.impact);
		Assert.False(follower.autoMove);
		Assert.False(body.isKinematic);
		Assert.True(body.useGravity);
		Scene.Near(new Vector3(0, 10, 30), body.velocity);
		Assert.True(body.angularVelocity.magnitude > 29);
	}

	[Fact]
	public void Smoke_fades_while_the_vehicle_is_near()
	{
		Time.deltaTime = 0.02f;
		GameObject vehicle = new GameObject();
		vehicle.tag = "VEHICLE";
		GameObject smoke = new GameObject();
		ParticleSystem particles = smoke.AddComponent<ParticleSystem>();
		ParticleSystem.Particle[] puffs = new ParticleSystem.Particle[3];
		for (int i = 0; i < puffs.Length; i++)
		{
			puffs[i].color = new Color32(200, 200, 200, 255);
		}
		particles.SetParticles(puffs, puffs.Length);
		ParticleFader fader = smoke.AddComponent<ParticleFader>();
		fader.Start();
		// With the vehicle 10 units away, two updates lower the alpha of every puff from 255 to
		// 253.
		vehicle.transform.position = new Vector3(10, 0, 0);
		fader.Update();
		fader.Update();
		particles.GetParticles(puffs);
		Assert.All(puffs, p => Assert.Equal(253, p.color.a));
		vehicle.transform.position = new Vector3(150, 0, 0);
		// With the vehicle 150 units away, an update leaves the alpha at 253; it neither restores
		// it nor lowers it further.
		fader.Update();
		particles.GetParticles(puffs);
		Assert.All(puffs, p => Assert.Equal(253, p.color.a));
	}

	[Fact]
	public void Texture_offsets_move_by_direction_speed_and_time()
	{
		Time.deltaTime = 0.1f;
		GameObject road = new GameObject();
		Renderer renderer = road.AddComponent<Renderer>();
		TextureAnimateOffset scroll = road.AddComponent<TextureAnimateOffset>();
		scroll.direction = new Vector2(3, 4);
		// With an empty animation list, the first material's _MainTex is the texture that scrolls.
		scroll.materialAnimations = new OffsetAnimation[0];
		scroll.Start();
		for (int i = 0; i < 3; i++)
		{
			scroll.Update();
		}
		// Three updates of 0.1 s end at (0.6, 0.8), along the set direction (3, 4).
		Scene.Near(new Vector2(0.6f, 0.8f), renderer.material.GetTextureOffset("_MainTex"));

		GameObject water = new GameObject();
		Renderer layers = water.AddComponent<Renderer>();
		layers.materials = new[] { new Material(), new Material() };
		TextureAnimateOffset flow = water.AddComponent<TextureAnimateOffset>();
		OffsetAnimation bump = new OffsetAnimation { affectedMaterial = 1, texture = SLTex.Bump, subTexture = "_DetailTex", scale = new Vector2(2, 2), direction = new Vector2(0, 1), speed = 2 };
		flow.materialAnimations = new[] { bump };
		flow.Start();
		flow.Update();
		flow.Update();
		// Two updates of 0.1 s at speed 2 along (0, 1) give 0.4. The same offset goes to _BumpMap
		// and to the named sub texture, the scale is set on _BumpMap, and material 0 keeps its
		// zero default.
		Scene.Near(new Vector2(0, 0.4f), layers.materials[1].GetTextureOffset("_BumpMap"));
		Scene.Near(new Vector2(0, 0.4f), layers.materials[1].GetTextureOffset("_DetailTex"));
		Assert.Equal(new Vector2(2, 2), layers.materials[1].GetTextureScale("_BumpMap"));
		Assert.Equal(Vector2.zero, layers.materials[0].GetTextureOffset("_BumpMap"));

		GameObject decal = new GameObject();
		Projector projector = decal.AddComponent<Projector>();
		TextureAnimateOffset shine = decal.AddComponent<TextureAnimateOffset>();
		shine.speed = 1;
		shine.materialAnimations = new[] { new OffsetAnimation { direction = new Vector2(1, 0) } };
		shine.Start();
		shine.Update();
		// On a Projector the projector's material is scrolled; the component's speed of 1 over one
		// 0.1 s update gives 0.1 along x.
		Scene.Near(new Vector2(0.1f, 0), projector.material.GetTextureOffset("_MainTex"));
	}
}
