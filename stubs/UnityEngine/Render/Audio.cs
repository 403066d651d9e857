// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (Unity 4.6 engine): a source plays for its clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;

		public AudioClip() { }
		public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public int priority = 128;
		bool playing;
		float start, oneShotEnd = float.NegativeInfinity;

		float Speed { get { return Mathf.Max(Mathf.Abs(pitch), 0.0001f); } }
		float Duration { get { return clip != null ? clip.length / Speed : 0f; } }

		public bool isPlaying { get { return playing && (loop || Time.time < start + Duration) || Time.time < oneShotEnd; } }
		public float time { set { start = Time.time - value / Speed; } }

		public void Play()
		{
			playing = clip != null;
			start = Time.time;
		}
		public void PlayDelayed(float delay)
		{
			Play();
			start += delay;
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			// volumeScale is ignored, where Unity scales the one-shot's loudness by it.
			if (clip != null)
				oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length / Speed);
		}
		public void Stop()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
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
