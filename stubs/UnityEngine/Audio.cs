// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: no sound is output; a source keeps
// its clip, volume and playing state, and a clip stops playing once its length has passed.
namespace UnityEngine
{
	/// <summary>
	/// Keeps audio as data only; unlike Unity, PlayOneShot plays nothing and ignores its volume
	/// scale: it only appends a non-null clip to OneShots, a list Unity's AudioSource does not
	/// have.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
	}

	public class AudioSource : Behaviour
	{
		private bool _playing;
		private bool _paused;
		private float _startTime;

		[SerializeField] private AudioClip _clip;
		public AudioClip clip { get => _clip; set => _clip = value; }
		[SerializeField] private float _volume = 1f;
		public float volume { get => _volume; set => _volume = value; }
		[SerializeField] private float _pitch = 1f;
		public float pitch { get => _pitch; set => _pitch = value; }
		[SerializeField] private bool _loop;
		public bool loop { get => _loop; set => _loop = value; }
		[SerializeField] private bool _mute;
		public bool mute { get => _mute; set => _mute = value; }

		/// <summary>The clips given to PlayOneShot, in order.</summary>
		public System.Collections.Generic.List<AudioClip> OneShots { get; } = new System.Collections.Generic.List<AudioClip>();

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused || AudioListener.pause)
					return false;
				if (!loop && clip != null && clip.length > 0f && Time.unscaledTime - _startTime >= clip.length / System.Math.Max(pitch, 0.01f))
					_playing = false;
				return _playing;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			_playing = true;
			_paused = false;
			_startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
				OneShots.Add(clip);
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}
}
