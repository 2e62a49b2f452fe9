/*
 * Holds the currently selected body-part row and links it to the HSV colour picker. Opening the
 * picker loads the row's colour into it. It then syncs the picker with the row's skin part in both
 * directions until the picker screen turns invisible. Skin choices are forwarded to the current
 * row, and other views read the selected element and colour through derived properties.
 */
using ColorPicker;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinSelectionDataContainer : MonoBehaviour
    {
        [SerializeField] 
        private HSVColorPickerDataContainer _colorPickerData;
        
        [SerializeField] 
        private UIScreen _colorPickerScreen;

        private readonly ReactiveProperty<SkinSelectionElementDataContainer> _currentElement = new ReactiveProperty<SkinSelectionElementDataContainer>();
        /// <summary>
        /// These two holders keep the part-to-picker and picker-to-part subscriptions; each new
        /// assignment disposes the previous one.
        /// </summary>
        private readonly SerialDisposable _colorChangeDisposable = new SerialDisposable();
        private readonly SerialDisposable _colorPickerDisposable = new SerialDisposable();
        public IReadOnlyReactiveProperty<SkinSelectionElementDataContainer> CurrentElement => _currentElement;

        /// <summary>
        /// Each read builds a new property from the row selected at that moment; Switch follows the
        /// latest non-null skin part and starts with its current element.
        /// </summary>
        public IReadOnlyReactiveProperty<SkinElementData> CurrentSkin => 
            _currentElement.Value.SkinPart.Where(s => s != null)
                .Select(s => s.SkinChanged().StartWith(s.GetSkin())).Switch().ToReactiveProperty();

        /// <summary>
        /// Like CurrentSkin, each read builds a new property, here following the skin part's
        /// colour.
        /// </summary>
        public IReadOnlyReactiveProperty<Color> CurrentColor => 
            _currentElement.Value.SkinPart.Where(s => s != null)
                .Select(s => s.ColorChanged().StartWith(s.Color)).Switch().ToReactiveProperty();

        public bool IsColorPickerActive => _colorPickerScreen.IsVisible.Value;

        private void Awake()
        {
            _colorChangeDisposable.AddTo(gameObject);
            _colorPickerDisposable.AddTo(gameObject);
        }

        private void Start()
        {
            // Whenever the picker screen becomes invisible, both sync subscriptions are ended, so
            // later picker changes no longer recolour the row.
            _colorPickerScreen.IsVisible.Where(visible => !visible).Subscribe(_ => { OnColorPickerWindowClosed(); }).AddTo(gameObject);
        }

        private void OnColorPickerWindowClosed()
        {
            _colorChangeDisposable.Disposable?.Dispose();
            _colorPickerDisposable.Disposable?.Dispose();
        }

        public void OpenColorPickerWindow(SkinSelectionElementDataContainer skinElementData)
        {
            // The row must be set first, because CurrentColor reads the current element when it is
            // subscribed.
            _currentElement.Value = skinElementData;
            SetColorPickerColor(skinElementData.SkinPart.Value.GetColor());
            _colorChangeDisposable.Disposable = CurrentColor.Subscribe(OnColorChanged);
            // Skipping the picker's current value means the colour just loaded does not echo back
            // into the row.
            _colorPickerDisposable.Disposable = _colorPickerData.CurrentColor.SkipLatestValueOnSubscribe().Subscribe(OnColorPickerColorChanged);
        }

        private void OnColorChanged(Color color)
        {
            // Writing only when the colours differ stops the picker and the part from updating
            // each other in a loop.
            if (color != _colorPickerData.CurrentColor.Value)
            {
                SetColorPickerColor(color);    
            }
        }

        public void SetSkin(SkinElementData skinElement)
        {
            _currentElement.Value.ChangeSkin(skinElement);
        }

        private void SetColorPickerColor(Color color)
        {
            _colorPickerData.SetColor(color);    
        }

        private void OnColorPickerColorChanged(Color color)
        {
            if (_currentElement.Value == null)
            {
                return;
            }
            
            // Picker edits recolour the row's skin part and mark the saved data dirty.
            _currentElement.Value.ChangeSkinElementColor(color);
        }

        public void OpenSkinSelection(SkinSelectionElementDataContainer skinElementData)
        {
            _currentElement.Value = skinElementData;
        }
    }
}
