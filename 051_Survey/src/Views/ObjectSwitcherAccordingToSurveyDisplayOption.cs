/*
 * Shows or hides the survey button as the show-survey option changes. When a replacement object is
 * set, it is shown exactly while the button is hidden.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Survey.Views
{
    internal sealed class ObjectSwitcherAccordingToSurveyDisplayOption : MonoBehaviour
    {
        [SerializeField] private GameObject _button;
        [SerializeField] private Optional<GameObject> _objectToReplace;

        private void Start()
        {
            // The subscription ends when this object is destroyed.
            SurveyOptions.Instance.ShowSurveyButton.Property.Subscribe(OnShowSurveyButtonChanged).AddTo(gameObject);
        }

        private void OnShowSurveyButtonChanged(bool show)
        {
            _button.SetActive(show);
            if (_objectToReplace.Enabled)
                _objectToReplace.Value.SetActive(!show);
        }
    }
}
