/*
 * Triggerable component that asks the manager to finish its tutorial, unless the save data already
 * records it as completed.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    public class TutorialFinisher : MonoBehaviour, ITriggerable
    {
        // ------- Serialized Fields -------

        [SerializeField]
        private TutorialData _tutoData = null;

        [SerializeField]
        private TutorialsSavedDataHolder _tutoSavedData = null;

        // ------- Public Methods -------

        public void FinishTutorial()
        {
            Trigger();
        }

        public bool HasNoEffect()
        {
            return _tutoSavedData.IsTutorialCompleted(_tutoData);
        }

        public void Trigger(GameObject source = null)
        {
            // The manager's finish clears whatever tutorial is current, so this check stops a
            // repeat trigger from ending another running tutorial.
            if(HasNoEffect()) 
                return;

            TutorialManager.Instance.FinishTutorial(_tutoData);
        }
    }
}
