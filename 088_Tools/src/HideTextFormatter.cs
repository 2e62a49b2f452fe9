/*
 * Formatter asset that discards the input and returns a fixed placeholder. The input passes
 * through unchanged only when the keep flag is set and the accessibility hearing-impaired mode is
 * currently on.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Hide Text")]
    internal sealed class HideTextFormatter : TextFormatter
    {
        [SerializeField]
        private string _placeHolder;

        [SerializeField]
        private bool _dontHideIfHearingImpaired;

        public override string ProcessString(string originalString)
        {
            if (_dontHideIfHearingImpaired && AccessibilityOptions.Instance.HearingImpairedMode.Value)
                return originalString;

            return _placeHolder;
        }
    }
}
