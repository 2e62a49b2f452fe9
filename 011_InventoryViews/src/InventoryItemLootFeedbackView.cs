/*
 * Gives feedback whenever an item is added to the saved inventory: it plays a sound, flies the
 * item's sprite from this view's origin to a bag target and shows a short micro message naming the
 * item. The subscription to the add event lives only while the component is enabled, and the image
 * stays hidden between animations.
 */
using DG.Tweening;
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.Views
{
    internal sealed class InventoryItemLootFeedbackView : MonoBehaviour
    {
        [SerializeField] GameSound _unlockSound = default;
        [SerializeField] InventorySaveDataHolder _saveData = default;
        [SerializeField] Ease _moveAnimationEase = Ease.InQuint;
        [SerializeField] float _moveAnimationDuration = 1.5f;
        [SerializeField] float _messageDisplayDuration = 2.5f;
        
        [Header("Move animation")]
        [SerializeField] Image _itemImage = default;
        [SerializeField] RectTransform _moveAnimationTarget = default;
        
        [Header("Micro Message")]
        [SerializeField, Tooltip("Should contains #VALUE, to be replaced with the object name")]
        GameText _lootMessage = default;
        [SerializeField] GameColor _messageColor = default;
        [SerializeField] MicroMessageBlueprint _messageBlueprint = default;

        /// <summary>
        /// Holds the current OnItemAdded subscription; assigning a new one disposes the previous
        /// one, and the holder itself is disposed with the game object.
        /// </summary>
        readonly SerialDisposable _disposable = new SerialDisposable();

        RectTransform _imageRect;
        AudioSource _source;
        
        void Awake()
        {
            _disposable.AddTo(gameObject);
            // The search covers this object and its parents, so one shared source can play the
            // sound.
            _source = GetComponentInParent<AudioSource>();
            _imageRect = _itemImage.GetComponent<RectTransform>();
            ShowItemPreviewImage(false);
        }
        
        void OnEnable() => _disposable.Disposable = _saveData.OnItemAdded.Subscribe(OnItemLoot);

        void OnDisable() => _disposable.Disposable?.Dispose();

        void OnItemLoot(InventoryItem item)
        {
            _source.PlayGameSound(_unlockSound);
            DisplayItemImageAnimationToBag(item);
            DisplayMicroMessage(item);
        }

        void DisplayMicroMessage(InventoryItem item)
        {
            MonoSingleton<MicroMessageManager>.Instance.Create(_messageBlueprint)
                .SetText(GetUnlockText(item))
                .SetTextColor(_messageColor.Color)
                .Show(_messageDisplayDuration);
        }

        string GetUnlockText(InventoryItem inventoryItem) => _lootMessage.Replace("#VALUE", inventoryItem.ItemData.Name);

        void DisplayItemImageAnimationToBag(InventoryItem item)
        {
            ShowItemPreviewImage(true);
            // Resetting to the local origin makes each flight start from the same spot.
            _imageRect.transform.localPosition = Vector3.zero;
            _itemImage.sprite = item.ItemData.Sprite;
            
            Sequence seq = DOTween.Sequence();
            // DOMove tweens toward the target's world position as read now; the ease is set on the
            // whole sequence.
            seq.Append(_imageRect.DOMove(_moveAnimationTarget.position, _moveAnimationDuration)).SetEase(_moveAnimationEase);
            // Hiding runs once the move completes.
            seq.AppendCallback(() => { ShowItemPreviewImage(false); });
        }

        void ShowItemPreviewImage(bool show) => _itemImage.gameObject.SetActive(show);
    }
}
