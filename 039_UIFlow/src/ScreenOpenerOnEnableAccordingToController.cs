/*
 * On each enable, opens exactly one screen: the first candidate whose controller is reported
 * enabled, or the default screen when none is. Depending on the flag, the screen is either pushed
 * or replaces the stack's top screen of the same layer.
 */
using InputSystemTools;
using UnityEngine;

namespace UIFlow
{
    internal sealed class ScreenOpenerOnEnableAccordingToController : MonoBehaviour
    {
#pragma warning disable 0649
        [System.Serializable]
        private class CoupleScreenController
        {
            public UIScreen Screen;
            public NativeControllers Controller;
        }

        [SerializeField, Tooltip("By priority order")]
        private CoupleScreenController[] _candidates;
        [SerializeField]
        private UIScreen _defaultScreen;

        [SerializeField]
        private bool _openWithReplace;
#pragma warning restore 0649

        private void OnEnable()
        {
            // Candidates are checked in array order, so the earliest entry wins when several
            // controllers are enabled.
            foreach (var couple in _candidates)
            {
                if (InputUtils.IsNativeControllerEnabled(couple.Controller))
                {
                    OpenScreen(couple.Screen);
                    return;
                }
            }
            
            OpenScreen(_defaultScreen);
        }

        private void OpenScreen(UIScreen screen)
        {
            if (_openWithReplace)
            {
                screen.OpenWithReplace();
                return;
            }
            
            screen.Open();
        }
    }
}
