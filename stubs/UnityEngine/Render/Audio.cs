// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (Unity 4.6 engine): a source plays for its clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100, channels = 2;

		public AudioClip() { }
		public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
		public int samples { get { return (int)(length * frequency); } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public int priority = 128;
		bool playing;
		float start, pausedAt = -1f, oneShotEnd = float.NegativeInfinity;

		float Now { get { return pausedAt >= 0f ? pausedAt : Time.time; } }
		float Speed { get { return Mathf.Max(Mathf.Abs(pitch), 0.0001f); } }
		float Duration { get { return clip != null ? clip.length / Speed : 0f; } }

		public bool isPlaying { get { return pausedAt < 0f && (playing && (loop || Time.time < start + Duration) || Time.time < oneShotEnd); } }
		public float time
		{
			get
			{
				if (!playing || clip == null)
					return 0f;
				float t = Mathf.Max(0f, Now - start) * Speed;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set { start = Now - value / Speed; }
		}

		public void Play()
		{
			playing = clip != null;
			start = Time.time;
			pausedAt = -1f;
		}
		public void PlayDelayed(float delay)
		{
			Play();
			start += delay;
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length / Speed);
		}
		public void Stop()
		{
			playing = false;
			pausedAt = -1f;
			oneShotEnd = float.NegativeInfinity;
		}
		public void Pause()
		{
			if (isPlaying)
				pausedAt = Time.time;
		}
		public void UnPause()
		{
			if (pausedAt < 0f)
				return;
			start += Time.time - pausedAt;
			oneShotEnd += Time.time - pausedAt;
			pausedAt = -1f;
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}
		void OnDisable() { Stop(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;

		static AudioListener() { Engine.OnReset += () => { volume = 1f; pause = false; }; }
	}
}
