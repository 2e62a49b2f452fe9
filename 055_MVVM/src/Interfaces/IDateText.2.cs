/*
 * Model contract exposing the string that DateTextView writes into its text.
 */
namespace MVVM.Interfaces
{
    public interface IDateText
    {
        string DateText { get; }
    }
}
