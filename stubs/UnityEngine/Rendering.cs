// Stand-in for the Unity engine (UnityEngine): renderers, projectors, materials and particles.
// Nothing is drawn: materials keep the texture offsets and scales set on them, to be read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
		public void SetTextureScale(string name, Vector2 scale) => scales[name] = scale;
		public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name, Vector2.zero);
		public Vector2 GetTextureScale(string name) => scales.GetValueOrDefault(name, Vector2.one);
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };

		public Material material
		{
			get => materials[0];
			set => materials[0] = value;
		}
	}

	public class Projector : Behaviour
	{
		public Material material = new Material();
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Color32 color;
		}

		Particle[] particles = new Particle[0];

		public int particleCount => particles.Length;

		public int GetParticles(Particle[] into)
		{
			int count = System.Math.Min(into.Length, particles.Length);
			System.Array.Copy(particles, into, count);
			return count;
		}

		public void SetParticles(Particle[] from, int size)
		{
			particles = from[..size];
		}
	}
}
