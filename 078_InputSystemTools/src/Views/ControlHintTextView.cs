/*
 * Shows the localized binding text of one input action. The action comes from _overrideAction when
 * that is enabled, and otherwise from an IControlMapper found in the parents. The text is rebuilt
 * on enable and whenever the player's effective control scheme changes, which Update polls every
 * frame. When _listenToKeepBindingChanges is set, it is also rebuilt when the binding save data
 * reports that this action, or all actions, changed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;
using Tools;
using TextTools;
using BindingSaveData = InputSystemTools.Binding.ControlBindingSaveDataHolder;

namespace InputSystemTools.Views
{
	internal sealed class ControlHintTextView : BasicText
	{
		[SerializeField] private bool _displayBrakets;
		[SerializeField] private InputTextLibrary _textLibrary;
		[SerializeField] private PlayerInputVariable _playerInput;
		[SerializeField] private BindingSaveData _saveData;
		[SerializeField] private bool _listenToKeepBindingChanges;
		
		[Tooltip("If filled, will not use a IControlMapper")]
		[SerializeField] private Optional<InputActionReference> _overrideAction;

		private IControlMapper _controlMapper;
		private CompositeDisposable _disposable;
		private string _lastEffectiveScheme;

		protected override void Awake()
		{
			base.Awake();
			// The mapper is looked up only when there is no override, so without an override
			// GetAction needs an IControlMapper on this object or a parent.
			if (_overrideAction.Enabled == false)
			{
				_controlMapper = GetComponentInParent<IControlMapper>();
			}
		}

		private void OnEnable()
		{
			if (_listenToKeepBindingChanges)
			{
				// Disposes any earlier group first so repeated enables never leave duplicate
				// subscriptions.
				_disposable?.Dispose();
				_disposable = new CompositeDisposable();
				_saveData.OnActionSaved
					.Where(a => a == GetAction().action)
					.Subscribe(_ => RefreshView(_playerInput.Value))
					.AddTo(_disposable);
				
				_saveData.OnAllActionChanged
					.Subscribe(_ => RefreshView(_playerInput.Value))
					.AddTo(_disposable);
			}
			
			// Caches the scheme so that Update refreshes only on a change, not every frame.
			_lastEffectiveScheme = _playerInput.Value != null
				? _playerInput.Value.GetEffectiveControlScheme()
				: "";

			RefreshView(_playerInput.Value);
		}
		
		private void Update()
		{
			if (_playerInput.Value != null)
			{
				string effectiveScheme = _playerInput.Value.GetEffectiveControlScheme();
				// A switch, e.g. from a keyboard scheme to the gamepad scheme, rebuilds the text
				// once and updates the cache.
				if (effectiveScheme != _lastEffectiveScheme)
				{
					_lastEffectiveScheme = effectiveScheme;
					RefreshView(_playerInput.Value);
				}
			}
		}

		private InputActionReference GetAction()
		{
			if (_overrideAction.Enabled)
			{
				return _overrideAction.Value;
			}

			return _controlMapper.ActionRef;
		}

		private void OnDisable()
		{
			if (_listenToKeepBindingChanges)
			{
				_disposable?.Dispose();
			}
		}
		
		private void RefreshView(PlayerInput playerInput)
		{
			SetText(GetBindingString(playerInput));
		}

		private string GetBindingString(PlayerInput playerInput)
		{
			InputAction action = GetAction().action;
			return _textLibrary.GetCurrentLocalizedInputText(action, playerInput, null, _displayBrakets);
		}
	}
}
