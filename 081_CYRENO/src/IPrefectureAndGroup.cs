/// <summary>
/// Progress index is Prefecture * 100 + Group, so prefecture 3, group 7 gives 307.
/// </summary>
public interface IPrefectureAndGroup : IPrefecture
{
    int Group { get; }

    int GetProgressIndex()
    {
        return Prefecture * 100 + Group;
    }
}
