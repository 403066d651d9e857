// Stand-in for UnityEngine.ParticleSystem (Unity 4.6 engine): remembers it is playing; counts live particles from its emission rate, lifetime and Emit calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true, enableEmission = true;
		public float duration = 5f, emissionRate = 10f, startLifetime = 5f;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		float start = float.PositiveInfinity, stopAt = float.PositiveInfinity, clearedAt = float.NegativeInfinity, pausedAt = -1f;
		List<float> bursts = new List<float>();

		float Now { get { return pausedAt >= 0f ? pausedAt : Time.time; } }
		float End { get { return Mathf.Min(stopAt, loop ? float.PositiveInfinity : start + duration); } }

		public bool isPlaying { get { return pausedAt < 0f && Time.time >= start && Time.time < End; } }
		public int particleCount
		{
			get
			{
				// The count is worked out, not simulated: emissionRate times the emitting time
				// within the last startLifetime, plus pending bursts, capped at maxParticles. Rate
				// 10 and lifetime 5 give 30 after 3 s of play and 50 from 5 s on.
				float now = Now, from = Mathf.Max(now - startLifetime, Mathf.Max(start, clearedAt)), to = Mathf.Min(now, End);
				int n = enableEmission && to > from ? (int)(emissionRate * (to - from)) : 0;
				return Mathf.Min(maxParticles, n + bursts.Count(d => d > now));
			}
		}

		IEnumerable<ParticleSystem> All(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				if (p.pausedAt >= 0f)
				{
					p.start += Time.time - p.pausedAt;
					p.pausedAt = -1f;
				}
				else if (!p.isPlaying)
				{
					p.start = Time.time;
					p.stopAt = float.PositiveInfinity;
				}
			}
		}
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				p.stopAt = Mathf.Min(p.End, p.Now);
				p.pausedAt = -1f;
			}
		}
		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				p.clearedAt = p.Now;
				p.bursts = new List<float>();
			}
		}
	}
}
