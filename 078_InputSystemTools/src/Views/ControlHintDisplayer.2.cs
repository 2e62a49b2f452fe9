/*
 * Shows or hides a content object depending on the input in use. It is shown whenever the player
 * input's current control scheme equals the configured gamepad scheme. Otherwise it is shown only
 * while the DisplayKeyboardHints option is on and the keyboard is enabled. The view is recomputed
 * on enable, and then either when that option changes or, with _refreshRegularly set, every two
 * seconds from Update instead of through the subscription.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
    /// <summary>
    /// Display this component only when a particular control scheme
    /// is use. Handle other conditions
    /// </summary>
    public class ControlHintDisplayer : MonoBehaviour
    {
        private const float RefreshDelaySec = 2;
        [SerializeField] private GameObject _content;
        [SerializeField] private PlayerInputVariable _playerInput;
        [SerializeField] private string _gamepadScheme = "Gamepad";
        [SerializeField] private bool _refreshRegularly;

        private float _lastRefresh;
        /// <summary>
        /// Holds the option subscription. Assigning a new one in OnEnable replaces the previous
        /// one, and OnDisable disposes it.
        /// </summary>
        private readonly SerialDisposable _disposable = new(); 

        private void Awake()
        {
            // Ties the holder to the GameObject so it is disposed when the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            if(!_refreshRegularly)
            {
                // Only later changes of the option need to refresh here; the initial state is
                // handled by the explicit RefreshView below.
                _disposable.Disposable = InputOptions.Instance.DisplayKeyboardHints.Property
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ =>
                {
                    RefreshView();
                });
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
            // Polling mode. With the 2-second delay, a refresh at time 10.0 means the next one
            // happens on the first frame where Time.time exceeds 12.0.
            if(_refreshRegularly &&
            Time.time > _lastRefresh + RefreshDelaySec)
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
            // A gamepad scheme shows the hint regardless of the keyboard option; a null player
            // input skips this test.
            if(_playerInput.Value != null &&
            _playerInput.Value.currentControlScheme == _gamepadScheme)
            {
                return true;
            }   
            return InputOptions.Instance.DisplayKeyboardHints.Value && InputUtils.IsKeyboardEnabled();
        }
    }
}
