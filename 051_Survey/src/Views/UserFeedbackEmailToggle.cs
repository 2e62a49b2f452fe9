/*
 * Exposes a checkbox's state and unticks it every time the object is enabled, so the email choice
 * must be made again each time the survey is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survey.Views
{
    [RequireComponent(typeof(Toggle))]
    public class UserFeedbackEmailToggle : MonoBehaviour
    {
        private Toggle _toggle;

        public bool IsOn => _toggle.isOn;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        private void OnEnable()
        {
            _toggle.isOn = false;
        }
    }
}
