/// <summary>
/// A test that reports its score and its number of stars.
/// </summary>
public interface IScorableTest
{
    int GetScore();
    int GetStars();
}
