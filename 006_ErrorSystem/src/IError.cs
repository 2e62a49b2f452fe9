using UnityEngine.Events;

namespace ErrorSystem
{
    /// <summary>
    /// What a reported error carries to the listener that shows it.
    /// </summary>
    public interface IError
    {
        int Code { get; }
        string Text { get; }
        bool ShowContactSupport { get; }
        UnityAction RetryAction { get; }
        bool AllowRetry { get; }
        bool ShowExitGameButton { get; }
    }
}
