/*
 * Provides a text string through a method call, not a property.
 */
namespace Tools.Interfaces
{
    public interface IHasText
    {
        string GetText();
    }
}
