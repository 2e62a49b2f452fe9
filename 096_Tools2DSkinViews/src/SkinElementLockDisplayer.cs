/*
 * Swaps between locked and available content on a skin element item, and enables its button only
 * when the skin is unlocked or is a default skin. The subscription exists only while the component
 * is enabled.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tools2D.Skin.Views
{
    public class SkinElementLockDisplayer : MonoBehaviour
    {
        [SerializeField] 
        private SkinsUnlockedSavedDataHolder _skinUnlocked;

        [SerializeField] 
        private GameObject _lockContent;

        [SerializeField] 
        private GameObject _notLockedContent;

        [SerializeField] 
        private Button _button;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        private SkinElementDataContainer _skinElementData;

        private void Awake()
        {
            _skinElementData = GetComponentInParent<SkinElementDataContainer>(); 
            // Ties the serial holder to the object's life, so the last subscription is disposed on
            // destroy.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Assigning a new subscription to the serial holder disposes the previous one, so
            // re-enabling never stacks subscriptions.
            _disposable.Disposable = _skinElementData.Property.Where(s => s != null).Subscribe(RefreshView);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView(SkinElementData skinElement)
        {
            // The flag is true for an unlocked or default skin; in that case the button works and
            // the available content shows.
            bool locked = _skinUnlocked.IsUnlocked(skinElement) || _skinUnlocked.IsDefaultSkin(skinElement);
            _button.interactable = locked;
            _lockContent.SetActive(!locked);
            _notLockedContent.SetActive(locked);
        }
    }
}
