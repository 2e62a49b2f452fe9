/*
 * Asset that keeps the player's chosen name, saves it as a one-field JSON record and announces
 * each change.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace SaveSystem
{
	[CreateAssetMenu(menuName = "Scriptables/Save/Character Name")]
	public class CharacterNameSavedDataHolder : JsonBasedSaveData<SerializableCharacterNameSavedData>
	{
		[SerializeField]
		private string _tag;
		
		private string _characterName;
		private readonly Subject<string> _onNameChanged = new Subject<string>();
		public IObservable<string> OnNameChanged => _onNameChanged;
		private string DefaultEditorName => $"<color=green>[{_tag}]</color>";
		
		public string CharacterName 
		{
			get
			{
				// In the editor an unset name shows the asset's tag in green rich text, so a
				// missing name is visible during testing.
				if (Utils.IsUnityEditor() && string.IsNullOrEmpty(_characterName)) return DefaultEditorName;
				return _characterName;
			}
		}

		public string DefaultName => Utils.IsUnityEditor() ? DefaultEditorName : GetDefaultValue().N;
		

		#region Mutator
		
		/// <summary>
		/// Listeners get the new name before Save runs; if Save returns false, the name still stays
		/// in memory.
		/// </summary>
		public void ChangeName(string playerName)
		{
			_characterName = playerName;
			_onNameChanged.OnNext(playerName);
			Save();
		}

		#endregion
		
		#region Save System

		public override void Load(SerializableCharacterNameSavedData data)
		{
			_characterName = data.N;
		}

		protected override SerializableCharacterNameSavedData ToSerializableData()
		{
			return new SerializableCharacterNameSavedData()
			{
				N = _characterName,
			};
		}

		/// <summary>
		/// Reads the file of any slot without touching the loaded name; a missing file or an empty
		/// name gives nullValue.
		/// </summary>
		public string ReadName(string saveDirectory, string nullValue = "??")
		{
			var data = ReadData(saveDirectory);
			if (data == null || data.N.IsNullOrEmpty()) return nullValue;
			return data.N;
		}

		protected override void ClearContent()
		{
			_characterName = "";
		}
		#endregion
	}

	[Serializable]
	public class SerializableCharacterNameSavedData
	{
		public string N;
	}
}
