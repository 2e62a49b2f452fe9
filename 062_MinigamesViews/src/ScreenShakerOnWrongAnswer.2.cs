/*
 * Shakes this object with its required shaking animator each time the minigame events report a
 * failure. The animator is fetched in Awake, before Start subscribes.
 */
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(ShakingAnimator))]
    public class ScreenShakerOnWrongAnswer : MonoBehaviour
    {
        [SerializeField]
        private MinigameEvents _events = default;

        private ShakingAnimator _shaker;

        void Awake()
        {
            _shaker = GetComponent<ShakingAnimator>();
        }       

        void Start()
        {
            _events.OnFail.Subscribe(_ => _shaker.Animate()).AddTo(this.gameObject);
        }               
    }
}
