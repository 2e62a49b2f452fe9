using System;
using Tools;
using UnityEngine;
using UniRx;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Save/Character Name")]
    public class CharacterNameSavedDataHolder : JsonBasedSaveData<SerializableCharacterNameSavedData>
    {
        [SerializeField] private string _tag;

        private readonly Subject<string> _onNameChanged = new Subject<string>();
        private string _characterName;

        public IObservable<string> OnNameChanged => _onNameChanged;

        private string DefaultEditorName => $"<color=green>[{_tag}]</color>";

        public string CharacterName
        {
            get
            {
                // In the editor only, an empty name shows the tag in green rich text; builds
                // return the stored value, possibly empty.
                if (Utils.IsUnityEditor(allowOnDevices: false) && string.IsNullOrEmpty(_characterName))
                {
                    return DefaultEditorName;
                }

                return _characterName;
            }
        }

        public string DefaultName
        {
            get
            {
                if (Utils.IsUnityEditor(allowOnDevices: false))
                {
                    return DefaultEditorName;
                }

                // Outside the editor, the default comes from the serializable default value.
                return GetDefaultValue().N;
            }
        }

        public void ChangeName(string playerName)
        {
            _characterName = playerName;
            // Listeners receive the new name before it is saved.
            _onNameChanged.OnNext(playerName);
            Save();
        }

        public override void Load(SerializableCharacterNameSavedData data)
        {
            _characterName = data.N;
        }

        protected override SerializableCharacterNameSavedData ToSerializableData()
        {
            return new SerializableCharacterNameSavedData()
            {
                N = _characterName
            };
        }

        public string ReadName(string saveDirectory, string nullValue = "??")
        {
            var data = ReadData(saveDirectory);
            // A missing file and an empty name both yield nullValue, "??" by default.
            if (data == null || data.N.IsNullOrEmpty())
            {
                return nullValue;
            }

            return data.N;
        }

        protected override void ClearContent()
        {
            // Cleared to empty rather than null.
            _characterName = "";
        }
    }

    [System.Serializable]
    public class SerializableCharacterNameSavedData
    {
        public string N; // in jap: 名前 
    }
}
