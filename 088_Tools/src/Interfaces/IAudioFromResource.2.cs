/*
 * Describes audio found by folder and file name; its default members report a missing name and
 * build the folder-relative ".mp3" path, or null without a name.
 */
using System.IO;
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface IAudioFromResource : System.IDisposable
	{
		string AudioFolder { get; }
		string AudioFileName { get; }
		string AudioFileAddress { get; }
		bool IsAudioBeingPlayed();

		public bool HasNoDefinedAudioResource
			=> string.IsNullOrEmpty(AudioFileName);

		public string AudioResourcePath
			=> string.IsNullOrEmpty(AudioFileName) ? null : Path.Combine(AudioFolder, AudioFileName + ".mp3");
	}
}
