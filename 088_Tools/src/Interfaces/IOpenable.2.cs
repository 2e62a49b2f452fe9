/*
 * Declares one Show call whose flag chooses showing or hiding.
 */
namespace Tools.Interfaces
{
	public interface IOpenable
	{
		void Show(bool show);
	}
}
