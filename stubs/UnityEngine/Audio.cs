// Stand-in for the engine's AudioSource and AudioClip: a source keeps its clip, volume, mute and
// loop, and counts as playing from Play (after its delay) until Stop or Pause when it loops; a clip
// is a blank placeholder, silent and 0 seconds long, so one that does not loop ends at once. No
// sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		// 44100 samples a second, the rate the delay of Play(ulong) is counted in.
		const float DelayRate = 44100f;

		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		// Game time at which the clip's start is heard.
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
					return false;
				return loop || Time.time < startTime;
			}
		}

		public void Play()
		{
			Play(0);
		}

		// delay in samples at 44.1 kHz.
		public void Play(ulong delay)
		{
			playing = true;
			startTime = Time.time + delay / DelayRate;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
