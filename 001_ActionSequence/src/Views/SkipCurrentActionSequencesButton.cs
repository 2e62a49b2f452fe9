/*
 * On click, skips every running sequence that allows skipping, or every running sequence when the
 * debug flag is set.
 */
using System.Collections.Generic;
using UITools;
using UnityEngine;

namespace ActionSequence.Views
{
    public class SkipCurrentActionSequencesButton : BasicButton
    {
        [SerializeField] bool _debug;

        protected override void ClickAction()
        {
            // Loops over a copy so that changes to CurrentActionSequences during
            // SkipCurrentSequence cannot disturb the iteration.
            var currentActionSequences = new List<ActionSequenceStarter>();
            currentActionSequences.AddRange(ActionSequenceEvents.Instance.CurrentActionSequences);

            foreach (var sequence in currentActionSequences)
            {
                if (sequence.AllowSkip || _debug)
                    sequence.SkipCurrentSequence();
            }
        }
    }
}
