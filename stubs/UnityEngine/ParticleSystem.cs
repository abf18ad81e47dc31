// Stand-in for the engine's ParticleSystem: nothing is drawn, but it keeps its settings and the
// time it was started, so IsAlive and isPlaying follow duration, loop and startLifetime in game
// time as a real one would.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool playOnAwake = true;

		// Game time of Play (or of the first look, for playOnAwake) and of Stop.
		[NonSerialized] bool started;
		[NonSerialized] float playTime;
		[NonSerialized] bool stopped;
		[NonSerialized] float stopTime;

		void StartIfPlayOnAwake()
		{
			if (!started && playOnAwake)
			{
				started = true;
				playTime = Time.time;
			}
		}

		// Emitting: started, not stopped, and within its duration unless it loops.
		public bool isPlaying
		{
			get
			{
				StartIfPlayOnAwake();
				return started && !stopped && (loop || Time.time < playTime + duration);
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			started = true;
			stopped = false;
			playTime = Time.time;
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Play(false);
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			if (isPlaying)
			{
				stopped = true;
				stopTime = Time.time;
			}
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Stop(false);
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		// Alive while emitting or while the last emitted particles still live.
		public bool IsAlive(bool withChildren)
		{
			bool alive = isPlaying;
			if (!alive && started)
			{
				float emitEnd = stopped ? stopTime : playTime + duration;
				alive = Time.time < emitEnd + startLifetime;
			}
			if (!alive && withChildren)
			{
				foreach (ParticleSystem ps in Children())
				{
					if (ps.IsAlive(false))
						return true;
				}
			}
			return alive;
		}

		ParticleSystem[] Children()
		{
			return Array.FindAll(GetComponentsInChildren<ParticleSystem>(), ps => ps != this);
		}
	}
}
