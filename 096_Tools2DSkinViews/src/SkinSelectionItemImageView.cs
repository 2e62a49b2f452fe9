/*
 * Shows the preview sprite of the skin element held by a parent container, tinted with the
 * selection's current colour. Awake finds both containers among the object and its parents.
 * OnEnable subscribes to their reactive values and OnDisable ends those subscriptions, so the
 * image only reacts while enabled.
 */
namespace Tools2D.Skin.Views
{
    using Tools;
    using UnityEngine;
    using UITools;
    using UniRx;
    
    public class SkinSelectionItemImageView : BasicImage
    {
        /// <summary>
        /// Each holder keeps one live subscription. Assigning a new one disposes the previous one,
        /// and AddTo disposes it when the GameObject is destroyed.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();
        private readonly SerialDisposable _colorDisposable = new SerialDisposable();
        
        private SkinElementDataContainer _skinElementData;
        private SkinSelectionDataContainer _selectionData;
        
        protected override void Awake()
        {
            base.Awake();
            _skinElementData = GetComponentInParent<SkinElementDataContainer>();
            _selectionData = GetComponentInParent<SkinSelectionDataContainer>();

            _disposable.AddTo(gameObject);
            _colorDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable =  _skinElementData.Property.Where(s => s != null).Subscribe(RefreshView);
            _colorDisposable.Disposable = _selectionData.CurrentColor.Subscribe(RefreshColor);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
            _colorDisposable.Disposable?.Dispose();
        }
        
        private void RefreshView(SkinElementData skinElement)
        {
            // An empty element hides the image rather than leaving the last sprite visible.
            if (skinElement.IsEmpty())
            {
                SetEnable(false);
                return;
            }
            SetEnable(true);
            SetSprite(skinElement.GetPreviewSprite());
        }

        private void RefreshColor(Color color) => SetColor(color);
    }
}
