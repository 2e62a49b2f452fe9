/*
 * Shares the selected kanji note as an asset, pairing a reactive property that subscribers observe
 * with the model container the selection came from.
 */
using UnityEngine;
using UniRx;
using Tools;

namespace MelreRo
{
	[CreateAssetMenu(menuName = "Scriptables/MelreRo/Selected Kanji Note Variable")]
	public class SelectedKanjiNoteVariable : ScriptableObject
	{
		ModelContainer _originModel;

		readonly ReactiveProperty<IKanjiNote> _property = new ReactiveProperty<IKanjiNote>(null);
		public IReactiveProperty<IKanjiNote> Property => _property;
		public IKanjiNote Value => _property.Value;
		public ModelContainer OriginModel => _originModel;

		public void SetValue(IKanjiNote value, ModelContainer originModel, bool forceNotify = false)
		{
			// Stored before the notification, so subscribers reading OriginModel during it see the
			// new origin.
			_originModel = originModel;
			if (forceNotify)
				_property.SetValueAndForceNotify(value);
			else
				_property.Value = value;
		}
	}
}
