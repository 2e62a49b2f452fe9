/*
 * Cheat button that raises enough success events to reach the parent NextStepValidator's target,
 * one per frame.
 */
using System.Collections;
using UITools;
using UnityEngine;

namespace MelreRo.Views
{
    internal sealed class MelreRoCheatButton : BasicButton
    {
        protected override void ClickAction()
        {
            // Restarting ensures a second click never runs two loops at once.
            StopAllCoroutines();
            StartCoroutine(Routine());
        }

        private IEnumerator Routine()
        {
            var nextStepValidator = GetComponentInParent<NextStepValidator>();
            // Example: 10 needed and 7 done gives 3 events over 3 frames. A zero or negative gap
            // sends none.
            var missingSuccess = nextStepValidator.SuccessNeeded - nextStepValidator.CurrentSuccess;

            for (var i = 0; i < missingSuccess; i++)
            {
                MelreRoEvents.Instance.NotifySuccess(new EmptyNote(), Vector2.zero);

                yield return null;
            }
        }
    }
}
