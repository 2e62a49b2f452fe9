/*
 * Mirrors this component's enabled state into a shared boolean asset: true while enabled, false
 * once disabled or destroyed.
 */
using UnityEngine;

namespace Tools
{
    public class ReactiveBooleanAccordingToEnableStatusSetter : MonoBehaviour
    {
        [SerializeField]
        private BoolReactiveVariable _boolReactiveVariable;

        private void OnEnable()
        {
            _boolReactiveVariable.SetValue(true);
        }
        
        private void OnDisable()
        {
            _boolReactiveVariable.SetValue(false);
        }
    }
}
