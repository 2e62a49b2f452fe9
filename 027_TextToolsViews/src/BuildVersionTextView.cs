/*
 * Shows the application version, with a label, whenever the component is enabled.
 */
using UnityEngine;

namespace TextTools.Views
{
    internal sealed class BuildVersionTextView : BasicText
    {
        private void OnEnable()
        {
            SetText("Build Version: " + Application.version);
        }
    }
}
