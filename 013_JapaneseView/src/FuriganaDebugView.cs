/*
 * Debug text that, each time it is enabled, shows the serialized furigana string after
 * FuriganaUtils.FormatAllFurigana formats it.
 */
using TextTools;
using UnityEngine;

namespace Japanese.View
{
    sealed class FuriganaDebugView : BasicText
    {
        [SerializeField]
        string _furiganaStr;

        void OnEnable()
        {
            SetText(FuriganaUtils.FormatAllFurigana(_furiganaStr));
        }
    }
}
