/*
 * Shows a pooled "+N" popup at the success position whenever the score is incremented. Score
 * increments are combined with the latest success event, which supplies the position. Each popup
 * fades in, then fades out, and only then returns to the pool. The subscription is replaced on
 * enable and disposed on disable.
 */
using Minigames;
using Tools;
using TMPro;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class MelreRoScoreIncreaseDisplayer : MonoBehaviour
    {
        [SerializeField] private GameScoreVariable _score;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private PrefabBasedPoolHandler _pool;

        private void Awake()
        {
            _pool = GetComponent<PrefabBasedPoolHandler>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _score.OnScoreIncremented
                .CombineLatest(MelreRoEvents.Instance.OnSuccess, (score, success) => (score, success.Item2))
                .ThrottleFrame(1)
                .Subscribe(t => OnScoreIncremented(t.Item1, t.Item2));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        private void OnScoreIncremented(long increment, Vector2 position)
        {
            var go = _pool.Get();

            go.GetComponentInChildren<TMP_Text>().text = $"+{increment}";
            var goRect = go.GetComponent<RectTransform>();
            goRect.position = position;
            
            var fadeAnimation = go.GetComponent<FadeAnimator>();
            
            // The nested callbacks keep the object out of the pool until the reverse fade has
            // finished.
            fadeAnimation.Animate(() =>
            {
                fadeAnimation.ReverseAnimate(() => _pool.Release(go));
            });
        }
    }
}
