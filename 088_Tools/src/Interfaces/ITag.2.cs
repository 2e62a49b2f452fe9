/*
 * Exposes a single read-only string tag for implementing types.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface ITag
	{
		string Tag { get; }
	}
}
