/*
 * Button that asks the save data holder to reset the parent control mapper's action to its
 * defaults on click; the mapper is looked up once in Awake.
 */
using InputSystemTools.Binding;
using Tools;
using UITools;

namespace InputSystemTools.Views
{
	internal sealed class ResetActionBindingButton : BasicButton
	{
		#region SERIALIZED METHODS

		[UnityEngine.SerializeField] private ControlBindingSaveDataHolder _saveData;

		#endregion

		private IControlMapper _controlMapper;

		#region LIFE CYCLE

		private void Awake()
		{
			_controlMapper = GetComponentInParent<IControlMapper>();
		}

		protected override void ClickAction()
		{
			_saveData.ResetToDefault(_controlMapper.ActionRef.action);
		}

		#endregion
	}
}
