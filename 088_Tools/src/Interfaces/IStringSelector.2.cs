/*
 * Declares one method, taking no input, that returns a selected string.
 */
namespace Tools.Interfaces
{
	public interface IStringSelector
	{
		string SelectString();
	}
}
