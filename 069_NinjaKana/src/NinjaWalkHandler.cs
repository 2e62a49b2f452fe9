/*
 * Moves a ninja left in fixed steps, with each step triggered when the rounded clock passes the
 * next threshold, up to the configured number of steps. It pauses and resumes the walk with the
 * game state, and GameOver cancels any remaining steps. Each enable resets the position and the
 * step count and builds a new schedule in the SerialDisposable, and each disable disposes it and
 * resets the position again. Only the ninja whose index is 0 plays the walking sound.
 */
using Minigames;
using Tools;
using Tools.Interfaces;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(WalkManager))]
    internal sealed class NinjaWalkHandler : MonoBehaviour
    {
        private readonly SerialDisposable _disposable = new();
        [SerializeField] private NinjaKanaConfig _config;
        [SerializeField] private GameClock _clock;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private GameSound _walkingSound;

        private WalkManager _walkManager;
        private int _index;
        private int _walkItterations;
        private bool _paused;
        private bool IsLeader => _index == 0;

        private void Awake()
        {
            // The index comes from the parent's IIndex, such as NinjaSpawner. It must be read in
            // Awake, before OnEnable uses it.
            _index = GetComponentInParent<IIndex>().Index;
            _disposable.AddTo(gameObject);

            _walkManager = GetComponent<WalkManager>();
        }

        private void Start()
        {
            _events.GameStateProperty.Subscribe(OnGameStateChanged).AddTo(gameObject);
        }

        private void OnEnable()
        {
            _paused = false;
            _walkItterations = 0;

            ResetPosition();

            // Integer division: 115000 ms with the defaults becomes 115 s.
            var startTimeSeconds = _config.GetNinjaStartWalkTime(_index) / 1000;

            _disposable.Disposable = _clock.ElapsedTimeSecondsRoundedProperty
                .Where(t => t >= startTimeSeconds + _walkItterations * _config.NinjaWalkDelayMs / 1000)
                .Take(_config.NinjaWalkMaxItterations)
                .Subscribe(_ => StartWalking());
        }

        private void StartWalking()
        {
            // Any walk still in progress is stopped before the next step begins.
            _walkManager.Stop();
            
            _walkItterations++;
            
            // The destination is measured from the current position, so the steps add up: 2 units
            // per step with the defaults.
            _walkManager.WalkTo(GetDestination(), 1f);

            if (IsLeader)
            {
                GetComponentInParent<AudioSource>().PlayGameSound(_walkingSound);
            }
        }

        private Vector2 GetDestination()
        {
            return transform.position.ToVector2() + _config.NinjaStartWalkStepDistance * Vector2.left;
        }
        
        private void OnGameStateChanged(GameState gameState)
        {
            if (gameState == GameState.GameOver)
            {
                // The walk stays cancelled until the object is disabled and enabled again, which
                // rebuilds the schedule.
                _disposable.Disposable?.Dispose();
                _walkManager.Stop();
                _walkItterations = 0;
            }
            else if (gameState == GameState.Paused)
            {
                _paused = true;
                _walkManager.Pause();
            }
            else if (gameState == GameState.Started && _paused)
            {
                _walkManager.Resume();
                _paused = false;
            }
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
            ResetPosition();
        }

        private void ResetPosition()
        {
            // The ninja is reset to its parent's origin, not to a world position.
            transform.localPosition = Vector3.zero;
            _walkManager.Stop();
        }
    }
}
