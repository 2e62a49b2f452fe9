/*
 * Formatter asset that replaces every occurrence of '#' followed by the configured variable name
 * with the configured GameText. For example, with the variable 'name' it replaces '#name'.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/GameTextVariableReplacer")]
    public class GameTextVariableReplacer : ScriptableObject, ITextFormatter
    {
        [SerializeField]
        private string _variable;

        [SerializeField]
        private GameText _correspondingText;

        public string Format(string originalString)
        {
            return originalString.Replace($"#{_variable}", _correspondingText);
        }
    }
}
