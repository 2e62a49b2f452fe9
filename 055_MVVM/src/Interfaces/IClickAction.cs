/*
 * Exposes the callback that ClickActionButton invokes on each click.
 */
using UnityEngine.Events;

namespace MVVM.Interfaces
{
  public interface IClickAction
  {
    UnityAction ClickAction { get; }
  }
}
