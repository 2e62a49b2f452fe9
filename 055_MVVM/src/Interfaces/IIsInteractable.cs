/*
 * Tells IsInteractableView whether its Selectable should accept input.
 */
namespace MVVM.Interfaces
{
  public interface IIsInteractable
  {
    bool IsInteractable { get; }
  }
}
