/*
 * Asset describing one tutorial: its key, its ordered steps, and which screens to close when it
 * starts, either the whole stack or a listed set.
 */
using UIFlow;
using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Defines a tutorial: its key name and all the steps.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Tutorial/Tutorial")]
    public class TutorialData : ScriptableObject
    {
        // ------ Serialized Fields ------
        [SerializeField]
        private string _key;

        [SerializeField]
        [Tooltip("Safeguard to make sure all the screens are closed when this tutorial is starting.")]
        private bool _screenStackShouldBeClosed = false;

        [SerializeField]
        private UIScreen[] _screensToBeClosed = null;

        [SerializeField]
        private TutorialStep[] _steps = null;
        
        // ------ Public Properties ------

        public string Key => _key;

        /// <summary>
        /// No bounds check: an index outside 0 to NSteps-1 throws, and the manager relies on NSteps
        /// to stay in range.
        /// </summary>
        public TutorialStep GetStep(int index) => _steps[index];

        public int NSteps => _steps.Length;

        public TutorialStep[] Steps => _steps;

        public UIScreen[] ScreensToBeClosed => _screensToBeClosed;

        public bool ScreenStackShouldBeClosed => _screenStackShouldBeClosed;
    }
}
