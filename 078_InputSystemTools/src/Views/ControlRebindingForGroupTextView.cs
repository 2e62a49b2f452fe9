/*
 * Displays the control bound to a mapped action for one binding group, with both taken from parent
 * components that must exist before Awake. The text is rebuilt on enable, when every action
 * changes, and when the saved action is this view's mapped action. Subscriptions live only while
 * the view is enabled.
 */
using InputSystemTools.Binding;
using TextTools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
	public class ControlRebindingForGroupTextView : BasicText
	{
		[SerializeField] private bool _displayBrakets;
		[SerializeField] private ControlBindingSaveDataHolder _saveData;
		[SerializeField] private InputTextLibrary _textLibrary;
		[SerializeField] private Tools.GameText _notDefinedText;

		private IControlMapper _controlMapper;
		private BindingGroupData _bindingGroup;
		private CompositeDisposable _disposable;

		protected override void Awake()
		{
			base.Awake();
			_controlMapper = GetComponentInParent<IControlMapper>();
			_bindingGroup = GetComponentInParent<BindingGroupDataContainer>().GetBindingGroup();
		}

		private void OnEnable()
		{
			_disposable?.Dispose();
			_disposable = new CompositeDisposable();

			_saveData.OnAllActionChanged.Subscribe(_ =>
			{
				RefreshView();
			}).AddTo(_disposable);

			// Saves of other actions are filtered out, so each view refreshes only for its own
			// action.
			_saveData.OnActionSaved.Where(a => a == _controlMapper.ActionRef.action).Subscribe(_ =>
			{
				RefreshView();
			}).AddTo(_disposable);

			RefreshView();
		}

		private void OnDisable()
		{
			_disposable?.Dispose();
		}

		private void RefreshView()
		{
			SetText(GetBindingString());
		}

		private string GetBindingString()
		{
			var action = _controlMapper.ActionRef.action;

			string compositePart = null;
			string compositeName = null;
			// Only mappers that also expose a composite part and name narrow the lookup to one
			// part; otherwise both values stay null.
			if (_controlMapper is IControlName c)
			{
				compositePart = c.CompositePart;
				compositeName = c.CompositeName;
			}

			var controlName = _textLibrary.GetLocalizedInputText(action, _bindingGroup.BindingGroup, compositePart, compositeName);
			// When the library returns null or empty text, the serialized fallback text is shown
			// instead.
			if (string.IsNullOrEmpty(controlName)) controlName = _notDefinedText;

			// With brackets on, a control named A is shown as [A].
			if (!_displayBrakets) return controlName;

			return $"[{controlName}]";
		}
	}
}
