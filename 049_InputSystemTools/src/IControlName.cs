/*
 * Contract exposing two strings, CompositeName and CompositePart, for implementers to report.
 */
namespace InputSystemTools
{
    public interface IControlName
    {
        string CompositePart { get; }
        string CompositeName { get; }
    }
}
