/// <summary>
/// Exposes a prefecture as an integer.
/// </summary>
public interface IPrefecture
{
    int Prefecture { get; }
}
