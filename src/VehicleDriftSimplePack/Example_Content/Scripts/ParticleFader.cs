/*
 * Lowers particle alpha while the vehicle is near. Start finds the object tagged VEHICLE and the
 * ParticleSystem; each frame, if the vehicle is closer than maxDistance, every particle's alpha is
 * moved toward zero and the particles are written back.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleFader : MonoBehaviour
{
	public float maxDistance;

	private Transform vehicle;

	private ParticleSystem sys;

	public ParticleFader()
	{
		maxDistance = 100f;
	}

	public virtual void Start()
	{
		vehicle = GameObject.FindGameObjectWithTag("VEHICLE").transform;
		sys = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}

	public virtual void Update()
	{
		if (vehicle)
		{
			float distance = Vector3.Distance(vehicle.position, transform.position);
			// The buffer is one slot larger than the live count, so it is never zero-length.
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[sys.particleCount + 1];
			sys.GetParticles(particles);
			if (particles.Length > 0 && !(distance >= maxDistance))
			{
				for (int i = 0; i < particles.Length; i++)
				{
					float alpha = Mathf.MoveTowards(particles[i].color.a, 0, Time.deltaTime * 0.5f);
					Color32 color = particles[i].color;
					color.a = (byte)alpha;
					particles[i].color = color;
				}
				sys.SetParticles(particles, particles.Length);
			}
		}
	}
}
