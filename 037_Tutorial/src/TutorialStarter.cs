/*
 * Triggerable component that starts its tutorial through the manager only while tutorials are
 * enabled in the options and the save data does not list it as completed.
 */
using Tools;
using UnityEngine;

namespace Tutorial
{
    public class TutorialStarter : MonoBehaviour, ITriggerable
    {
        // ------- Serialized Fields -------

        [SerializeField]
        private TutorialData _tutorial = null;

        [SerializeField]
        private TutorialsSavedDataHolder _tutorialSavedData = null;

        // ------- Public Methods -------
        public void Trigger(GameObject source)
        {
            if(CanBeTriggered())
            {
                TutorialManager.Instance.StartTutorial(_tutorial);
            }
        }

        private bool CanBeTriggered()
        {
            if (TutorialOptions.Instance.Enable.Value is false)
                return false;
            if (IsCompleted())
                return false;

            return true;
        }

        /// <summary>
        /// Reports only completion; the options flag is not checked, so an incomplete tutorial
        /// still reports an effect while tutorials are disabled.
        /// </summary>
        public bool HasNoEffect()
        {
            return IsCompleted();
        }

        // ------- Private Methods ------
        
        private bool IsCompleted() 
        {
            return _tutorialSavedData.IsTutorialCompleted(_tutorial);
        }
    }
}
