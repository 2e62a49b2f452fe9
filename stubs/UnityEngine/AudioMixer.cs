// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: no sound is mixed; a mixer keeps the
// values set on its exposed parameters, and a group points at its mixer.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			_parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			value = 0f;
			return name != null && _parameters.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		[SerializeField] private AudioMixer _audioMixer;

		public AudioMixer audioMixer => _audioMixer;
	}
}
