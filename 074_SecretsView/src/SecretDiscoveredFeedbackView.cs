/*
 * Listens for newly discovered secrets and, for each one, shows a short on-screen message with a
 * set text, colour and sound.
 */
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;

namespace Secrets.View
{
	public class SecretDiscoveredFeedbackView : MonoBehaviour
	{
		[SerializeField]
		private GameText _messageText;

		[SerializeField]
		private MicroMessageBlueprint _microMessage;

		[SerializeField]
		private SecretsSavedDataHolder _secretSavedData;

		[SerializeField]
		private GameSound _featureUnlockedSound;

		[SerializeField]
		private Color _color;

		private void Start()
		{
			// The secret's string is ignored, and AddTo ends this subscription when the GameObject
			// is destroyed.
			_secretSavedData.OnSecretDiscovered.Subscribe((string _) =>
			{
				ShowFeedback();

			}).AddTo(gameObject);
		}

		private void ShowFeedback()
		{
			// Each call asks the singleton manager for a new message built from the blueprint.
			MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
				.SetText((string)_messageText)
				.SetTextColor(_color)
				.SetSound(_featureUnlockedSound)
				.Show(1.5f);
		}
	}
}
