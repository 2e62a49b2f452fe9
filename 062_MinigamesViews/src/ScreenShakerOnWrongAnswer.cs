/*
 * Plays the shaking animation each time the minigame events report a failure, until the object is
 * destroyed.
 */
using Ralvizo.UITools.Animation;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(ShakingAnimator))]
    public class ScreenShakerOnWrongAnswer : MonoBehaviour
    {
        [SerializeField]
        private MinigameEvents _events;

        private ShakingAnimator _shaker;

        private void Awake()
        {
            _shaker = GetComponent<ShakingAnimator>();
        }

        private void Start()
        {
            _events.OnFail.Subscribe(_ => _shaker.Animate()).AddTo(gameObject);
        }
    }
}
