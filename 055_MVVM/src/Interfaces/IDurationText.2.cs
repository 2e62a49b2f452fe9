/*
 * Model contract exposing the string that DurationTextView writes into its text.
 */
namespace MVVM.Interfaces
{
    public interface IDurationText
    {
        string DurationText { get; }
    }
}
