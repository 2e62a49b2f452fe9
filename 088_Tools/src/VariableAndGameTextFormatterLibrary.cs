/*
 * Formatter asset holding an array of variable replacers, applied one after another so each
 * replacer sees the previous one's output. The array can be read and replaced through the static
 * data holder interface.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/VariableTextFormatterFromLibrary")]
    public class VariableAndGameTextFormatterLibrary : TextFormatter, IStaticDataHolder<GameTextVariableReplacer[]>
    {
        [SerializeField]
        private GameTextVariableReplacer[] _value;

        public GameTextVariableReplacer[] Value => _value;

        public override string ProcessString(string originalString)
        {
            var editedString = originalString;
            foreach (var f in _value)
            {
                editedString = f.Format(editedString);
            }
            return editedString;
        }

        /// <summary>
        /// Stores the given array reference itself, and the new array takes effect on the next
        /// ProcessString call.
        /// </summary>
        public void SetValue(GameTextVariableReplacer[] value)
        {
            _value = value;
        }
    }
}
