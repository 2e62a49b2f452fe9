/*
 * Shows or hides a hint content object. It is shown whenever the player's effective control scheme
 * is the configured gamepad scheme, and otherwise only when keyboard hints are enabled in the
 * input options and a keyboard is enabled. The view refreshes in one of two ways. With
 * _refreshRegularly off, it subscribes to the DisplayKeyboardHints option while enabled. With it
 * on, Update polls every RefreshDelaySec seconds.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
    public class ControlHintDisplayer : MonoBehaviour
    {
        private const float RefreshDelaySec = 2f;

        [SerializeField] private GameObject _content;
        [SerializeField] private PlayerInputVariable _playerInput;
        [SerializeField] private string _gamepadScheme = "Gamepad";
        [SerializeField] private bool _refreshRegularly;

        /// <summary>
        /// Holds the current option subscription; assigning a new one disposes the previous one, so
        /// re-enabling never stacks subscriptions.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private float _lastRefresh;

        private void Awake()
        {
            // Ties the holder to the GameObject so any live subscription is disposed when the
            // object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            if (_refreshRegularly == false)
            {
                // Skipping the current value avoids a duplicate refresh, since RefreshView runs
                // right below anyway.
                _disposable.Disposable = InputOptions.Instance.DisplayKeyboardHints.Property
                    .SkipLatestValueOnSubscribe()
                    .Subscribe(_ => RefreshView());
            }

            RefreshView();
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void Show(bool show)
        {
            _content.SetActive(show);
        }

        private void Update()
        {
            // Example: a refresh at Time.time 10.0 makes the next one happen on the first frame
            // after 12.0.
            if (_refreshRegularly && Time.time > _lastRefresh + RefreshDelaySec)
            {
                RefreshView();
            }
        }

        private void RefreshView()
        {
            Show(ShouldBeDisplayed());
            _lastRefresh = Time.time;
        }

        private bool ShouldBeDisplayed()
        {
            // The gamepad case wins regardless of the keyboard hint option.
            if (_playerInput.Value != null && _playerInput.Value.GetEffectiveControlScheme() == _gamepadScheme)
            {
                return true;
            }

            return InputOptions.Instance.DisplayKeyboardHints.Value && InputUtils.IsKeyboardEnabled();
        }
    }
}
