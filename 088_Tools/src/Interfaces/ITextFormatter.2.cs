/*
 * Turns an input string into a formatted string through one method.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface ITextFormatter
	{
		string Format(string originalString);
	}
}
