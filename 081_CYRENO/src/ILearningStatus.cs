/// <summary>
/// Exposes an object's LearningStatus flags, which may combine several values.
/// </summary>
public interface ILearningStatus
{
    LearningStatus LearningStatus { get; }
}
