/*
 * Shows a rebinding conflict message. While enabled, it listens to the binding data holder's
 * conflict stream. It fills the serialized template with the localized control text, the label of
 * the action being bound and the label of the conflicting action.
 */
using TextTools;
using InputSystemTools.Binding;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
	public class ConflictInputErrorTextView : BasicText
	{
		[SerializeField] private CurrentBindingDataHolder _bindingData;
		[SerializeField] private InputTextLibrary _inputTextLibrary;
		
		[SerializeField, Tooltip("Format: Cannot assign #INPUT to #ACTION (already use in #CONFLICT_ACTION)")]
		private GameText _errorText;
		private CompositeDisposable _diposable = new CompositeDisposable();


		private void OnEnable()
		{
			// Disposing first drops any subscription still alive, so enabling again doesn't leave
			// two listeners running.
			_diposable?.Dispose();
			_diposable = new CompositeDisposable();

			// Clears any message left over from the last time the view was shown.
			SetText("");

			_bindingData.OnConflictError.Subscribe(t =>
			{
				OnConflictError(t.conflictingAction, t.control);
			}).AddTo(_diposable);
		}

		private void OnDisable()
		{
			_diposable?.Dispose();
		}
		
		private void OnConflictError(InputActionData conflictingAction, InputControl control)
		{
			var text = _errorText.Replace("#INPUT", _inputTextLibrary.LocalizeControl(control)).
				Replace("#ACTION", _bindingData.CurrentAction.Value.Label)
				.Replace("#CONFLICT_ACTION", conflictingAction.Label);
			
			SetText(text);
		}
	}
}
