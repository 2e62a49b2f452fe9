/*
 * Exposes one read-only boolean, IsSafe, for implementing types.
 */
namespace Tools.Interfaces
{
	public interface ISafe
	{
		bool IsSafe { get; }
	}
}
