// Stand-in for the engine's AudioSource and AudioClip: a source keeps its clip, volume, mute and
// loop, and counts as playing from Play (after its delay) until its clip's length has passed in
// game time, or until Stop or Pause when it loops. No sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; a blank placeholder clip is silent and 0 long.
		public float length;
	}

	public class AudioSource : Behaviour
	{
		// 44100 samples a second, the rate the delay of Play(ulong) is counted in.
		const float DelayRate = 44100f;

		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		// Game time at which the clip's start was (or will be) heard; seconds heard when paused.
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;
		[NonSerialized] bool paused;
		[NonSerialized] float pausedAt;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
					return false;
				return loop || Time.time < startTime + clip.length;
			}
		}

		// Seconds into the clip.
		public float time
		{
			get
			{
				if (paused)
					return pausedAt;
				if (!playing || clip == null)
					return 0f;
				float t = Time.time - startTime;
				if (t < 0f)
					return 0f;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
		}

		public void Play()
		{
			Play(0);
		}

		// delay in samples at 44.1 kHz. After Pause, Play goes on from where the clip was.
		public void Play(ulong delay)
		{
			float resumeAt = paused ? pausedAt : 0f;
			paused = false;
			playing = true;
			startTime = Time.time + delay / DelayRate - resumeAt;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		// A one-shot plays over the source's own clip and is not tracked.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			pausedAt = time;
			paused = true;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}
	}
}
