using UnityEngine.Events;

/// <summary>
/// Required by ClickActionButton.
/// </summary>
namespace MVVM.Interfaces
{
    /// <summary>
    /// The action may be null. The button then does nothing.
    /// </summary>
    public interface IClickAction
    {
        UnityAction ClickAction { get; }
    }
}
