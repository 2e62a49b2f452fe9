/// <summary>
/// A test with limited attempts: remaining, total, and whether failed.
/// </summary>
public interface IFailableTest
{
    int GetRemainingAttemptNumber();
    int GetTotalAttemptNumber();
    bool IsFailed();
}
