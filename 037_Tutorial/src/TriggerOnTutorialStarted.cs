using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Use this on a gameObject to trigger stuff when a tutorial start,
    /// for instance to display the character bubble to the preview tutorial.
    /// It can be used on a button and trigger a HighlightButton but
    /// this is a bad idea because the HighlightButton.IsTriggerable would be updated before
    /// TriggerOnTutorialStarted, we recommend to use:
    /// <see cref="ObjectDisablerDuringTutorial"/> to disable HighlightButton sibling.
    /// <see cref="TutorialStarter"/> to start the tutorial using the button
    /// HighlightButton to highlight the button
    /// </summary>
    public class TriggerOnTutorialStarted : BaseTrigger
    {
        // ------ Serialized Fields ------
        [SerializeField]
        private TutorialData _tutorial = null;

        [SerializeField]
        private TutorialsSavedDataHolder _saveData = null;

        [SerializeField]
        private bool _destroyIfCompleted = false;

        // ------ Private Methods -------

        private void Start()
        {
            // A completed tutorial never starts again through its starter, so this trigger would
            // be dead; it is removed instead of subscribing when _destroyIfCompleted is set.
            if(_destroyIfCompleted && _saveData.IsTutorialCompleted(_tutorial))
            {
                GameObject.DestroyImmediate(gameObject);
                return;
            }

            // Compares by asset reference, so only this exact TutorialData fires the trigger.
            TutorialManager.Instance.CurrentTutorial
                .Where(t => t == _tutorial)
                .Subscribe((_) =>
                {
                    Trigger(null);
                })
                .AddTo(this.gameObject);            
        }

    }
}
