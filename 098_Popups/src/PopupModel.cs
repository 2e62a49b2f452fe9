/*
 * Immutable popup settings record, together with the container component that the displayer writes
 * it into.
 */
using Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Popups
{
    /// <summary>
    /// By default, confirm and cancel buttons are shown, the footer is hidden and every close flag
    /// is true; the builder changes fields only through `with` copies.
    /// </summary>
    public record PopupModel
        (
            string Description = "",
            Sprite Image = null,
            string ConfirmationButtonText="",
            string CancelButtonText="",
            UnityAction ConfirmationAction = null,
            UnityAction CancelAction = null,
            bool ClosePopupOnConfirmation = true,
            bool ClosePopupOnCancel = true,
            bool HasCancelButton = true,
            bool HasConfirmButton = true,
            bool ClosePopupOnBackground = true,
            string Title = "",
            string FooterButtonText = "",
            UnityAction FooterAction = null,
            bool HasFooterButton = false
        ) 
    { }
    
    
    public class PopupModelContainer : ReactivePropertyDataContainer<PopupModel> { }
}
