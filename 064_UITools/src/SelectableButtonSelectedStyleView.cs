/*
 * Restyles a selectable button by watching its IsSelected flag. When selected, the button's own
 * GameColorApplier and each listed content applier switch to the selected colours; when
 * deselected, each returns to its default colour.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace UITools
{
    [RequireComponent(typeof(ReactiveSelectableButton))]
    [RequireComponent(typeof(GameColorApplier))]
    public class SelectableButtonSelectedStyleView : MonoBehaviour
    {
        [SerializeField] private GameColor _selectedButtonColor;

        [SerializeField] private GameColor _selectedButtonContentColor;

        [SerializeField] private GameColorApplier[] _buttonContentGameColorAppliers;
        
        private ReactiveSelectableButton _selectableButton;
        private GameColorApplier _buttonColorApplier;

        private void Awake()
        {
            _buttonColorApplier = GetComponent<GameColorApplier>();
            _selectableButton = GetComponent<ReactiveSelectableButton>();
        }

        /// <summary>
        /// Start runs after every Awake, so GameColorApplier has already applied its default here.
        /// The ReactiveProperty also pushes its current value on subscribe, which sets the initial
        /// style immediately.
        /// </summary>
        private void Start()
        {
            _selectableButton.IsSelected.Subscribe(OnSelectionStateChanged)
                .AddTo(gameObject);
        }

        private void OnSelectionStateChanged(bool isSelected)
        {
            RefreshButtonStyle(isSelected);
            RefreshButtonElementsStyle(isSelected);
        }

        private void RefreshButtonStyle(bool isSelected)
        {
            if (isSelected)
                _buttonColorApplier.OverrideColor(_selectedButtonColor);
            else
                _buttonColorApplier.ApplyDefaultColor();
        }

        private void RefreshButtonElementsStyle(bool isSelected)
        {
            // An unassigned array simply skips the content styling.
            if (_buttonContentGameColorAppliers == null)
                return;
            foreach (var gameColorSetter in _buttonContentGameColorAppliers)
            {
                if (isSelected)
                {
                    gameColorSetter.OverrideColor(_selectedButtonContentColor);
                }
                else
                {
                    // If a content applier has no default GameColor, ApplyDefaultColor leaves that
                    // element unchanged, so it keeps the selected colour.
                    gameColorSetter.ApplyDefaultColor();
                }
            }
        }
    }
}
