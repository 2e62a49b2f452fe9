/*
 * Shows one dialogue in the bubble, and Show's returned observable decides when the bubble closes.
 * The show animation, sound and data update happen at call time. Once the result is subscribed,
 * three endings race: the duration has elapsed in unpaused time, the bubble is resumed after a
 * pause, or 30 real seconds pass. The first one to fire wins, and any of them, or an error or an
 * unsubscribe, deactivates the content. Pause keeps the bubble up, bringing it back if its hide
 * animation has started.
 */
using System;
using System.Linq;
using Tools;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace SpeechBubble
{
    [RequireComponent(typeof(BubbleDialogueDataContainer))]
    [RequireComponent(typeof(AudioSource))]
    public class SpeechBubbleDisplayer : MonoBehaviour
    {
        /// <summary>
        /// Wall-clock cap that ends a speech even while it stays paused.
        /// </summary>
        private const float CloseTimeoutSec = 30;

        [SerializeField] private BasicReversedAnimator[] _animations;
        [SerializeField] private GameObject _content;
        [SerializeField] private UIFlow.UIScreenStack _stack;
        
        private readonly SerialDisposable _closeDisposable = new SerialDisposable();
        private readonly ReactiveProperty<bool> _isPaused = new ReactiveProperty<bool>();

        private AudioSource _audioSource;
        private BubbleDialogueDataContainer _data;

        /// <summary>
        /// True after the reverse animation has started and false after a show; Pause uses it to
        /// bring the bubble back.
        /// </summary>
        private bool _isHidden;

        private AudioSource AudioSource => _audioSource ?? (_audioSource = GetComponent<AudioSource>());

        private BubbleDialogueDataContainer Data =>
            _data ?? (_data = GetComponent<BubbleDialogueDataContainer>());

        private void Awake()
        {
            _closeDisposable.AddTo(gameObject);
        }

        public IObservable<Unit> Show(BubbleDialogue dialogue, GameSound audio = null)
        {
            // While any screen is on the UI stack, no bubble is shown and the speech counts as
            // finished at once.
            if (_stack.Stack.Any())
                return Observable.ReturnUnit();

            ShowAnimation();
            Resume();

            if (audio != null)
            {
                AudioSource.PlayGameSound(audio);
            }

            Data.SetValue(dialogue);
           
            // Ends the speech when paused turns back to unpaused, so resuming a bubble the player
            // paused closes it rather than restarting its timer.
            IObservable<Unit> resumeObservable = IsPausedProperty
                .Pairwise()
                .Where(x => x.Previous && !x.Current)
                .Take(1)
                .AsUnitObservable();

            // Adds Time.deltaTime only on unpaused frames; with DurationSec 2.5 at 60 fps that is
            // about 150 unpaused frames, and then the hide animation plays before the observable
            // emits.
            IObservable<Unit> timeoutObservable = Observable
                .EveryUpdate()
                .Where(_ => !IsPaused)
                .Select(_ => Time.deltaTime)
                .Scan(0f, (elapsed, delta) => elapsed + delta)
                .Where(elapsed => elapsed >= dialogue.DurationSec)
                .Take(1)
                .ContinueWith(_ => HideObservable());

            IObservable<Unit> closeTimeoutObservable = Observable
                .Timer(TimeSpan.FromSeconds(CloseTimeoutSec))
                .AsUnitObservable();

            // Amb follows whichever source notifies first and drops the others.
            return Observable
                .Amb(timeoutObservable, resumeObservable, closeTimeoutObservable)
                .SelectMany(_ =>
                {
                    Close();
                    return Observable.ReturnUnit();
                })
                .DoOnError(_ => Close())
                .DoOnCancel(Close);
        }

        public void TogglePause()
        {
            if (IsPaused)
                Resume();
            else Pause();
        }
        
        public void Pause()
        {
            _isPaused.Value = true;

            // Pausing during the hide animation replays the show animation so the bubble stays
            // visible.
            if (_isHidden)
                ShowAnimation();
        }

        private void ShowAnimation()
        {
            if (!_content.activeSelf)
                _content.SetActive(true);
            
            // Kill runs on every animator before Animate, so a show always starts from a fresh
            // Animate call.
            _animations.ForEach(a=>a.Kill());
            _animations.ForEach(a=>a.Animate());

            _isHidden = false;
        }

        public void Resume()
        {
            _isPaused.Value = false;
        }

        private void Close()
        {
            _content.SetActive(false);
        }
        
        private IObservable<Unit> HideObservable()
        {
            // If the content is already inactive there is nothing to hide, so the speech ends at
            // once.
            if (!_content.activeSelf)
                return Observable.ReturnUnit();

            _animations.ForEach(a=>a.ReverseAnimate());
            
            _isHidden = true;
            
            // Waits for the longest reverse animation so the bubble only closes once every part
            // has finished.
            return Observable
                .Timer(TimeSpan.FromSeconds(_animations.Max(a=>a.ReverseDuration)))
                .AsSingleUnitObservable();
        }
        
        public IReadOnlyReactiveProperty<bool> IsPausedProperty => _isPaused;

        public bool IsPaused => _isPaused.Value;
    }
}
