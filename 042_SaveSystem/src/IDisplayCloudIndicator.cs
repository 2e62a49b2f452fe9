using UniRx;

namespace SaveSystem
{
    /// <summary>
    /// Declares no members, so implementing it adds no obligations.
    /// </summary>
    public interface IDisplayCloudIndicator
    {

    }
}
