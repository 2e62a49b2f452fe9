/*
 * Inspector-configured trigger that shows one popup each time it fires. Each optional field is
 * applied only when enabled, and the confirm and cancel buttons are shown exactly when their text
 * is enabled. No actions are set, so both stay null, and the footer keeps its hidden default.
 */
using Tools;
using UnityEngine;

namespace Popups
{
    internal sealed class PopupDisplayerTriggerable : MonoBehaviour, ITriggerable
    {
        [SerializeField] private PopupBlueprint _popup;
        [Header("Optional")]
        [SerializeField] private Optional<GameText> _description;
        [SerializeField] private Optional<GameText> _title;
        [SerializeField] private Optional<GameText> _confirmButtonText;
        [SerializeField] private Optional<GameText> _cancelButtonText;
        [SerializeField] private Optional<Sprite> _image;

        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            ShowPopup();
        }

        private void ShowPopup()
        {
            // A fresh builder per trigger means settings never carry over between triggers, even
            // though the displayer reuses the popup object.
            var builder = PopupManager.Instance.Create(_popup);
            if (_description.Enabled)
            {
                builder.SetDescription(_description.Value);
            }
            if (_title.Enabled)
            {
                builder.SetTitle(_title.Value);
            }
            if (_image.Enabled)
            {
                builder.SetImage(_image.Value);
            }

            // Both branches set the flag explicitly; relying on the model default of true would
            // show a button with empty text.
            if (_confirmButtonText.Enabled)
            {
                builder.SetHasConfirmButton(true).SetConfirmationButtonText(_confirmButtonText.Value);
            }
            else
            {
                builder.SetHasConfirmButton(false);
            }

            if (_cancelButtonText.Enabled)
            {
                builder.SetHasCancelButton(true).SetCancelButtonText(_cancelButtonText.Value);
            }
            else
            {
                builder.SetHasCancelButton(false);
            }
            builder.Show();
        }
    }
}
