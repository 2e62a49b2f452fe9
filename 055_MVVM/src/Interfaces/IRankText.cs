/*
 * Supplies the rank string that RankTextView writes into its text.
 */
namespace MVVM.Interfaces
{
  public interface IRankText
  {
    string RankText { get; }
  }
}
