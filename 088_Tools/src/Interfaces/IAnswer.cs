/*
 * Exposes an answer as a string through a method rather than a property.
 */
namespace Tools.Interfaces
{
    public interface IAnswer
    {
        string GetAnswer();
    }
}
