/*
 * Returns a string chosen by the implementer each time SelectString is called.
 */
namespace Tools.Interfaces
{
    public interface IStringSelector
    {
        string SelectString();
    }
}
