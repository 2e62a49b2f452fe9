using UniRx;

namespace SaveSystem
{
    /// <summary>
    /// A model telling whether its save is linked to a cloud account.
    /// </summary>
    public interface IDisplayCloudIndicator
    {
        bool DisplayCloudIndicator { get; }
    }
}
