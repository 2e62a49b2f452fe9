using UnityEngine;
using UIFlow;
using UniRx;
using Tools;

namespace Tutorial
{
    /// <summary>
    /// use this on a button or an other gameobject when we don't want the player to see it
    /// while a tutorial is running. For instance, if the game has some rewards popping-up
    /// for the player but the player is busy being explained about the game.
    /// Note: x2 buttons are often useful to:
    /// - Give user the ability to skip tutorial with a first button then
    /// - Check in it, if this first button can be display based on tutorial's completion
    ///
    /// </summary>
    internal class ObjectDisablerDuringTutorial : MonoBehaviour
    {
        // ------- Serialized Field -------

        [SerializeField]
        private GameObject _toDisable;

        // ------- Private Methods -------

        protected void Start()
        {
            // CurrentTutorial is a reactive property, so it pushes its current value on subscribe
            // and the object is set right away; AddTo ties the subscription's lifetime to this
            // gameObject.
            TutorialManager.Instance.CurrentTutorial
                .Subscribe(OnTutorialChanged)
                .AddTo(this.gameObject);
        }

        private void OnTutorialChanged(TutorialData data)
        {
            // Shown only while no tutorial runs (null); any running tutorial hides it, not just a
            // specific one.
            _toDisable.SetActive(data == null);
        }
    }
}
