/*
 * A button whose click advances the tutorial only when a tutorial manager exists and the current
 * step's button key equals this button's key; in every other case the click does nothing here.
 */
using Tools;
using UITools;
using UnityEngine;

namespace Tutorial.Views
{
    public class TutorialNextStepButton : BasicButton
    {
        [SerializeField] private StringDataHolder _key;
        public string Key => _key.Value;

        protected override void ClickAction()
        {
            if (ShouldHaveAction())
            {
                GoToNextStep();
            }
        }

        private bool ShouldHaveAction()
        {
            if (TutorialManager.Instance == null) return false;

            TutorialStep currentStep = TutorialManager.Instance.CurrentTutorialStep.Value;
        
            if (currentStep?.ButtonKey == null) return false;
        
            return currentStep.ButtonKey == _key.Value;
        }

        private void GoToNextStep()
        {
            TutorialManager.Instance.GoToNextStep();
        }
    }
}
