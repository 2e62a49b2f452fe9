/*
 * Model contract exposing the string that ScoreTextView writes into its text.
 */
namespace MVVM.Interfaces
{
    public interface IScoreText
    {
        string ScoreText { get; }
    }
}
