/*
 * Displays the localized text for the current binding of one input action and keeps it updated.
 * The action comes either from the serialized override or from an IControlMapper found among the
 * parents in Awake. The text is rebuilt on enable. After that it is refreshed when the player's
 * controls change, or when the binding save data reports that this action or all actions changed.
 * With _refreshRegularly set, it is instead refreshed once per second from Update, which replaces
 * both event sources.
 */
using InputSystemTools.Binding;
using System;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
    /// <summary>
    /// allow to display the text based on the input of the player
    /// allow to change input text at runtime.
    /// </summary>
    internal sealed class ControlHintTextView : BasicText
    {
        private const float RefreshDelaySec = 1;
        [SerializeField] private bool _displayBrakets;
        [SerializeField] private InputTextLibrary _textLibrary;
        [SerializeField] private PlayerInputVariable _playerInput;
        [SerializeField] private ControlBindingSaveDataHolder _saveData;
        [SerializeField] private bool _listenToKeepBindingChanges;
        [SerializeField] private bool _refreshRegularly;
        private float _lastRefresh;
        [SerializeField, Tooltip("If filled, will not use a IControlMapper")]
        private Optional<InputActionReference> _overrideAction;
        private IControlMapper _controlMapper;
        private CompositeDisposable _disposable;

        protected override void Awake()
        {
            base.Awake();
            // Only looks up a mapper when no override is set; GetAction relies on one of the two
            // being available.
            if(!_overrideAction.Enabled)
            {
                _controlMapper = GetComponentInParent<IControlMapper>();
            }
        }

        private void OnEnable()
        {
            // Listens to controlsChangedEvent so the text follows changes of the player's
            // controls. This is skipped when the player input is unset or polling is used.
            if(_playerInput.Value != null && !_refreshRegularly)
            {
                ListenForPlayerInputEvents(_playerInput.Value);
            }

            if(_listenToKeepBindingChanges && !_refreshRegularly)
            {
                // Disposes any leftover subscriptions before creating a fresh container, since a
                // disposed CompositeDisposable cannot take new subscriptions.
                _disposable?.Dispose();
                _disposable = new CompositeDisposable();

                // Filters by reference so that only saves of this view's own action refresh the
                // text. GetAction is evaluated for each event, so it reflects the current override
                // or mapper.
                _saveData.OnActionSaved
                        .Where(a => ReferenceEquals(a, GetAction().action))
                        .Subscribe(_ =>
                        {
                            RefreshView(_playerInput.Value);
                        })
                        .AddTo(_disposable);

                _saveData.OnAllActionChanged
                        .Subscribe(_ =>
                        {
                             RefreshView(_playerInput.Value);
                        })
                        .AddTo(_disposable);
            }
            // Always sets the text once on enable, whichever refresh mode is active.
            RefreshView(_playerInput.Value);
        }

        private InputActionReference GetAction()
        {
            if(_overrideAction.Enabled)
            {
                return _overrideAction.Value;
            }
            // Without an override, the mapper found in Awake supplies the action.
            return _controlMapper.ActionRef;
        }

        private void Update()
        {
            // Polling mode: refreshes at most once per second, on the first frame after
            // RefreshDelaySec has passed since the last refresh.
            if(_refreshRegularly &&
            Time.time > _lastRefresh + RefreshDelaySec)
            {
                RefreshView(_playerInput.Value);
            }
        }

        private void OnDisable()
        {
            // Mirrors the conditions in OnEnable so only the listeners that were added are
            // removed.
            if(_playerInput.Value != null && !_refreshRegularly)
            {
                StopListenForPlayerInputEvents(_playerInput.Value);
            }
            if(_listenToKeepBindingChanges && !_refreshRegularly)
            {
                _disposable?.Dispose();
            }
        }

        private void ListenForPlayerInputEvents(PlayerInput player)
        {
            player.controlsChangedEvent.AddListener(RefreshView);
        }

        private void StopListenForPlayerInputEvents(PlayerInput player)
        {
            player.controlsChangedEvent.RemoveListener(RefreshView);
        }

        private void RefreshView(PlayerInput playerInput)
        {
            // Records the refresh time for the polling check in Update.
            SetText(GetBindingString(playerInput));
            _lastRefresh = Time.time;
        }

        /// <summary>
        /// give the string associated with the current binding
        /// </summary>
        private string GetBindingString(PlayerInput playerInput)
        {
            var action = GetAction().action;
            // Delegates to the text library with the resolved action, the player input and the
            // bracket flag.
            return _textLibrary.GetCurrentLocalizedInputText(action, playerInput, _displayBrakets);
        }
    }
}
