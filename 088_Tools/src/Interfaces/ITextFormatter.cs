/*
 * Maps an input string to a formatted output string.
 */
namespace Tools.Interfaces
{
    public interface ITextFormatter
    {
        string Format(string originalString);
    }
}
