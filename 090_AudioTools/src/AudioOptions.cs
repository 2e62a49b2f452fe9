/*
 * Lazily created holder of the four audio settings: a mute flag plus voice, sound and music
 * volumes. The three volumes use linear defaults of 1, 0.65 and 0.22.
 */
using Tools;

namespace AudioTools
{
    public class AudioOptions
    {
        static AudioOptions _instance;
        public static AudioOptions Instance => _instance ?? (_instance = new AudioOptions());

        public readonly BoolOption Mute = new BoolOption("audioMute", false, false);
        public readonly FloatOption VoiceVolume = new FloatOption("voiceVolume", 1, false);
        public readonly FloatOption SoundVolume = new FloatOption("soundVolume", 0.65f, false);
        public readonly FloatOption MusicVolume = new FloatOption("musicVolume", 0.22f, false);
    }
}
