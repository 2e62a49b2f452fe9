/*
 * Each heart stands for one life, numbered by its sibling index plus one, and hearts beyond the
 * configured total are hidden in Awake. Entering Init shows a heart with a scale animation
 * staggered by its index, and GameOver hides it. While the game is Started, a heart animates out
 * when remaining life drops below its number and back in when life reaches it again.
 */
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(ScaleAnimator))]
    internal sealed class MinigameHeartView : MonoBehaviour
    {
        /// <summary>
        /// Delay per heart index: the third heart gets (3 - 1) * 0.2 = 0.4 in the animator's delay
        /// units, and the first gets 0.
        /// </summary>
        private const float DelayMsPerIndex = 0.2f;

        [SerializeField]
        private GameLifeNumberData _totalLife;

        [SerializeField]
        private GameLife _remainingLife;

        [SerializeField]
        private MinigameEvents _events;

        private ScaleAnimator _scaleAnimator;

        private int Life => transform.GetSiblingIndex() + 1;

        private void Awake()
        {
            _scaleAnimator = GetComponent<ScaleAnimator>();

            // Deactivating here means Start does not run until the object is activated again, so a
            // heart hidden here does not subscribe.
            if (_totalLife.Value < Life)
            {
                Show(false);
            }
        }

        private void Start()
        {
            _remainingLife.Property.Subscribe(OnRemainingLifeNumberChanged).AddTo(gameObject);
            _events.GameStateProperty.Subscribe(OnGameStateChanged).AddTo(gameObject);
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        private void Hide()
        {
            Show(false);
        }

        private void OnGameStateChanged(GameState state)
        {
            if (state == GameState.Init)
            {
                ShowAnimation(true);
                return;
            }

            if (state == GameState.GameOver)
            {
                Hide();
                return;
            }
        }

        private void ShowAnimation(bool isInit)
        {
            Show(true);
            var delay = isInit ? (Life - 1) * DelayMsPerIndex : 0;
            _scaleAnimator.Animate(delay: delay);
        }

        private void OnRemainingLifeNumberChanged(int life)
        {
            // Life changes outside Started are ignored, so during Init and GameOver only the state
            // handler decides visibility.
            if (_events.CurrentState != GameState.Started)
            {
                return;
            }

            // Example: heart 3 animates out when life falls from 3 to 2, and animates back in when
            // life returns to 3.
            if (life < Life && gameObject.activeSelf)
            {
                HideAnimation();
                return;
            }

            if (life >= Life && !gameObject.activeSelf)
            {
                ShowAnimation(false);
            }
        }

        private void HideAnimation()
        {
            _scaleAnimator.ReverseAnimate(() => Hide());
        }
    }
}
