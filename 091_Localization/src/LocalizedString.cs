/*
 * Text handle that stores only a key and resolves it through the LocalizationManager singleton on
 * each text or audio request, so it follows the dictionary's current language. Without a manager
 * instance it uses a SimpleText built from the key.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Localization
{
    public class LocalizedString : IGameText
    {
        private readonly string _key;

        public string Key => _key;

        public LocalizedString(string key)
        {
            _key = key;
        }
        
        public string GetText()
        {
            var gameText = GetGameText();
            return gameText.GetText();
        }

        private IGameText GetGameText()
        {
            // Looked up on every call rather than cached.
            if (LocalizationManager.Instance == null)
                return new SimpleText(_key);
                
            return LocalizationManager.Instance.GetText(_key);
        }

        public override string ToString()
        {
            return GetText();
        }

        /// <summary>
        /// Lets a LocalizedString be passed wherever a string is expected, resolving the text at
        /// that moment.
        /// </summary>
        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public string Replace(string parameter, string value)
        {
            // With text "Hello {name}", Replace("{name}", "player") gives "Hello player".
            return $"{ToString()}".Replace(parameter, value);
        }

        public string WithParameters(params (string searchValue, string replaceValue)[] values)
        {
            return $"{ToString()}".Replace(values);
        }

        public bool HasAudio()
        {
            return GetGameText().HasAudio();
        }

        public void PlayAudio(AudioSource audioSource)
        {
            GetGameText().PlayAudio(audioSource);
        }
    }
}
