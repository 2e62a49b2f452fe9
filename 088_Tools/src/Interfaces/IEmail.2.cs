/*
 * Exposes a single read-only email string for implementing types.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface IEmail
	{
		string Email { get; }
	}
}
