using Tools;
using UIFlow;
using UnityEngine;
using UniRx;

namespace Tutorial
{
    /// <summary>
    /// Technical class to be sure some Screens are closed when a tutorial is starting and
    /// possibly highlight and position on screen elements.
    /// </summary>
    internal class ScreenCloserWherTutoStartsIfNeeded : MonoBehaviour
    {
        // ------- Serialized Fields ------

        [SerializeField]
        private UIScreenStack _stack = null;

        // ------- Private Methods -------

        private void Start()
        {
            // Also fires immediately with the current value on subscribe, which is null when no
            // tutorial is running.
            TutorialManager.Instance.CurrentTutorial
                .Subscribe(OnTutorialStart)
                .AddTo(this.gameObject);
        }

        private void OnTutorialStart(TutorialData tutorialData)
        {
            // Null means a tutorial just ended, so there is nothing to close.
            if(tutorialData == null)
                return;
            // Closing the whole stack takes priority; the per-screen list is ignored when this
            // flag is set.
            if (tutorialData.ScreenStackShouldBeClosed)
            {
                _stack.CloseAll();
            }
            else if (tutorialData.ScreensToBeClosed.IsNullOrEmpty() is false)
            {
                foreach (var screen in tutorialData.ScreensToBeClosed)
                {
                    screen.Close();
                }
            }
        }
    }
}
