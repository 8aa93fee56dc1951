// Plays Unity's part for the scripts under src/: builds one scene in code, with the fields a user
// sets in the Inspector, then runs it as Unity does: Start on each script, then frames of Update and LateUpdate.
using System;
using UnityEngine;

static BezierPoint[] Points(params Vector3[] positions)
{
	return Array.ConvertAll(positions, p => new BezierPoint(p, p));
}

// Two roads linked end to end; the first has a lane that leaves it at its point 1 and rejoins it at its point 3.
PathSystem first = new GameObject().AddComponent<PathSystem>();
first.path = new Path();
first.path.points = Points(new Vector3(0, 0, 0), new Vector3(30, 0, 0), new Vector3(60, 0, 10), new Vector3(90, 0, 10), new Vector3(120, 0, 0));
SubPath lane = new SubPath(first.path, 1, 3);
lane.points = Points(new Vector3(60, 0, 16));
first.subPaths = new SubPath[] { lane };
PathSystem second = new GameObject().AddComponent<PathSystem>();
second.transform.position = new Vector3(120, 0, 0);
second.path = new Path();
second.path.points = Points(new Vector3(0, 0, 0), new Vector3(40, 0, -10), new Vector3(80, 0, 0));
second.subPaths = new SubPath[0];
first.nextSystem = second;
second.prevSystem = first;

// The car, placed beside the start of the first road and facing along it.
GameObject car = new GameObject();
car.tag = "VEHICLE";
car.transform.position = new Vector3(2, 0, 1);
car.transform.rotation = Quaternion.LookRotation(Vector3.right);
Rigidbody body = car.AddComponent<Rigidbody>();
body.isKinematic = true;
PathSystemFollower follower = car.AddComponent<PathSystemFollower>();
follower.path = first;
follower.autoMove = true;
follower.moveAlongPath = true;
follower.orientAlongPath = true;
follower.followSpeed = 15;
PathFollowerBridge speedBridge = car.AddComponent<PathFollowerBridge>();
CarCrashBridge crashBridge = car.AddComponent<CarCrashBridge>();
CarCrasher crasher = car.AddComponent<CarCrasher>();

// Smoke beside the road, and the road's scrolling texture.
GameObject smoke = new GameObject();
smoke.transform.position = new Vector3(60, 0, 25);
ParticleSystem particles = smoke.AddComponent<ParticleSystem>();
ParticleSystem.Particle[] puffs = new ParticleSystem.Particle[5];
for (int i = 0; i < puffs.Length; i++)
{
	puffs[i].color = new Color32(180, 180, 180, 255);
}
particles.SetParticles(puffs, puffs.Length);
ParticleFader fader = smoke.AddComponent<ParticleFader>();
fader.maxDistance = 30;
GameObject road = new GameObject();
Renderer roadRenderer = road.AddComponent<Renderer>();
TextureAnimateOffset scroll = road.AddComponent<TextureAnimateOffset>();
scroll.direction = new Vector2(0, 1);
scroll.speed = 0.5f;
scroll.materialAnimations = new OffsetAnimation[0];

// As the editor does while the paths are edited, then Start on each script.
first.Update();
second.Update();
follower.Start();
crasher.Start();
fader.Start();
scroll.Start();

Action[] update = { first.Update, second.Update, follower.Update, crasher.Update, fader.Update, scroll.Update };
Time.deltaTime = 0.02f;
void Frame()
{
	foreach (Action u in update)
	{
		u();
	}
	follower.LateUpdate();
}

Console.WriteLine("frame  car position              system  lane  speed  smoke alpha  road offset");
for (int frame = 0; frame <= 600; frame++)
{
	if (frame > 0)
	{
		Frame();
	}
	if (frame % 50 == 0)
	{
		particles.GetParticles(puffs);
		string system = follower.path == first ? "first" : "second";
		Console.WriteLine($"{frame,5}  {car.transform.position,-24}  {system,-6}  {follower.channel,4}  {speedBridge.speed,5}  {puffs[0].color.a,11}  {roadRenderer.material.GetTextureOffset("_MainTex")}");
	}
}

// The game's vehicle code reports a collision on the crash bridge.
crashBridge.impact = true;
crashBridge.crashVelocity = car.transform.forward * 20;
Frame();
Console.WriteLine($"crash: kinematic {body.isKinematic}, gravity {body.useGravity}, velocity {body.velocity}, angular velocity {body.angularVelocity}");
