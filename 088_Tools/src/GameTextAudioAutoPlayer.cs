/*
 * Plays the audio of the GameText held by the nearest GameTextDataContainer up the hierarchy
 * through the sibling AudioSource. With _listenOnEnable the subscription lives only while the
 * component is enabled. Otherwise it is made once in Start and lasts as long as the object.
 * Enable(false) mutes every text except audio-only ones.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Tools
{
	[RequireComponent(typeof(AudioSource))]
	public class GameTextAudioAutoPlayer : MonoBehaviour
	{
		#region private fields and properties

		[SerializeField]
		private bool _listenOnEnable = true;

		private AudioSource _audioSource;

		private bool _muted;

		private readonly SerialDisposable _disposable = new SerialDisposable();

		#endregion

		#region internal methods

		public void Enable(bool enable) => _muted = !enable;

		#endregion

		#region MonoBehavior functions

		void Awake()
		{
			_audioSource = GetComponent<AudioSource>();
			// Binding the SerialDisposable to the game object disposes the last subscription when
			// the object is destroyed.
			if(_listenOnEnable)
				_disposable.AddTo(gameObject);

		}

		void Start()
		{
			if (!_listenOnEnable)
				GetComponentInParent<GameTextDataContainer>()
					.Property
					.Where(t => t != null)
					.Subscribe(OnGameTextChanged)
					.AddTo(gameObject);
		}

		void OnEnable()
		{
			if (!_listenOnEnable)
				return;
			// Assigning a new subscription disposes the previous one, and the subscription itself
			// is delayed by one frame after each enable.
			_disposable.Disposable = GetComponentInParent<GameTextDataContainer>()
				.Property
				.DelayFrameSubscription(1)
				.Where(t => t != null)
				.Subscribe(OnGameTextChanged);
		}

		void OnDisable()
		{
			if(_listenOnEnable)
				_disposable.Disposable?.Dispose();
		}

		#endregion

		#region private methods

		private void OnGameTextChanged(GameText text)
		{
			if (_muted &&
				(text == null || !text.OnlyAudioText))
				return;
			text.PlayAudio(_audioSource);
		}

		#endregion
	}
}
