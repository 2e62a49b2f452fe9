/*
 * Shows a popup message with a sound whenever the saved-data holder reports a newly discovered
 * secret. Start subscribes to OnSecretDiscovered, and each notification builds a fresh micro
 * message from the blueprint, then applies the configured text, color and sound before showing it.
 */
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;

namespace Secrets.View
{
    //  Reasoning :
    //  This is a feedback implementation for when a secret is discovered. Showing the message, playing a sound..
    
    public class SecretDiscoveredFeedbackView : MonoBehaviour
    {
        [SerializeField] private GameText _messageText = default;
        [SerializeField] private MicroMessageBlueprint _microMessage = default;
        [SerializeField] private SecretsSavedDataHolder _secretSavedData = default;
        [SerializeField] private GameSound _featureUnlockedSound = default;
        [SerializeField] private Color _color = default;

        private void Start()
        {
            // AddTo(gameObject) ties the subscription to this GameObject, so it is disposed when
            // the object is destroyed and no feedback fires afterwards.
            _secretSavedData.OnSecretDiscovered
                .Subscribe(_ => ShowFeedback())
                .AddTo(gameObject);
        }

        private void ShowFeedback()
        {
            MonoSingleton<MicroMessageManager>.Instance
                .Create(_microMessage)
                .SetText((string)_messageText)
                .SetTextColor(_color)
                .SetSound(_featureUnlockedSound)
                .Show(1.5f);
        }
    }
}
