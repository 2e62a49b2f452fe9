/*
 * Gives sound and text feedback for each finished gift reported by the save data. An accepted gift
 * plays the success sound and shows a micro message naming the item and the NPC. A refused gift
 * plays only the failure sound. The subscription is held in the SerialDisposable from OnEnable and
 * disposed in OnDisable.
 */
using MicroMessages;
using Tools;
using UnityEngine;
using UniRx;

namespace NPCGift.Views
{
    internal sealed class NPCGiftFeedbackView : MonoBehaviour
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();
        [SerializeField] private NPCGiftSaveData _savedData;

        [Header("Feedback")] [SerializeField] private GameSound _successSound;
        [SerializeField] private GameSound _bagSound;
        [SerializeField] private GameSound _failedSound;
        [SerializeField] private GameText _microMessageText;
        [SerializeField] private MicroMessageBlueprint _microMessage;
        [SerializeField] private GameColor _messageColor;
        /// <summary>
        /// Seconds passed to Show, so the success message stays up for this long.
        /// </summary>
        [SerializeField] private float _messageDisplayDurationSec = 2;

        private AudioSource _source;

        private void Awake()
        {
            _disposable.AddTo(gameObject);
            // GetComponentInParent checks this object first and then its ancestors, so the source
            // can sit higher in the hierarchy.
            _source = GetComponentInParent<AudioSource>();
        }

        private void OnEnable() => _disposable.Disposable = _savedData.OnGiftDone.Subscribe(OnGiftEvent);

        private void OnDisable() => _disposable.Disposable?.Dispose();

        private void OnGiftEvent(NPCGiftDoneEventData eventData)
        {
            if (eventData.Accepted)
            {
                _source.PlayGameSound(_successSound);
                ShowSuccessMessage(eventData.Gift);
            }
            else
            {
                _source.PlayGameSound(_failedSound);
            }
        }

        private void ShowSuccessMessage(NPCItemGift gift)
        {
            // The configured text's #GIFT and #NPC tokens are replaced by the item name and NPC
            // name, so "Gave #GIFT to #NPC" with an item named Apple and an NPC named Baker
            // becomes "Gave Apple to Baker".
            MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
                .SetTextColor(_messageColor.Color)
                .SetText(_microMessageText.Replace("#GIFT", gift.Item.Name).Replace("#NPC", gift.NPC.Name))
                .SetSound(_bagSound)
                .Show(_messageDisplayDurationSec);
        }
    }
}
