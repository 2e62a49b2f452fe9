/*
 * Reports a mute flag and offers separate Mute and Unmute calls.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface IMutable
	{
		bool IsMute { get; }
		void Mute();
		void Unmute();
	}
}
