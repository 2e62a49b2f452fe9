/*
 * Drives walk and spin animation from the parent direction data, publishing a frame number and a
 * facing direction as reactive properties. Any change in moving, spinning or movement re-reads the
 * state, and only a real change restarts the animation. On a restart, the running coroutine is
 * stopped, the view is reset to frame 0 and the current direction, and a new coroutine is started
 * while walking or spinning. Walking advances the frame; spinning keeps frame 0 and rotates the
 * direction.
 */
using System.Collections;
using Tools2D.Direction;
using UnityEngine;
using UniRx;

namespace Tools2D.Skin
{
    public class WalkAnimator : MonoBehaviour
    {
        [SerializeField]
        private float _animationSpeed = 7.5f;

        private DirectionDataContainer _directionData = default;

        private readonly ReactiveProperty<int> _frame = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> FrameProperty => _frame;

        private readonly ReactiveProperty<Direction2D> _currentDirection = new ReactiveProperty<Direction2D>();
        public IReadOnlyReactiveProperty<Direction2D> DirectionProperty => _currentDirection;

        private bool _previousIsSpinning;
        private bool _previousIsWalking;
        private Direction2D _previousDirection;

        private void Awake()
        {
            // Found on this object or an ancestor; Start depends on it being present.
            _directionData = GetComponentInParent<DirectionDataContainer>();
        }

        private void Start()
        {
            // Sets the initial outputs before the first combined emission arrives.
            ResetView();

            Observable.CombineLatest(_directionData.IsMoving, _directionData.IsSpinning, _directionData.MovementProperty, (_, __, ___) => { return (_, __, ___); })
                .Subscribe((_) => RefreshAnimation())
                .AddTo(gameObject);
        }

        private void RefreshAnimation()
        {
            var isWalking = _directionData.IsMoving.Value;
            var currentDirection = _directionData.CurrentDirection;
            var isSpinning = _directionData.IsSpinning.Value;

            // Without this guard, every movement update would restart the coroutine and snap the
            // frame back to 0.
            if (isWalking == _previousIsWalking
                && currentDirection == _previousDirection
                && isSpinning == _previousIsSpinning)
            {
                return;
            }
            StartAnimationIfNeeded(currentDirection, isSpinning, isWalking);

            _previousDirection = currentDirection;
            _previousIsSpinning = isSpinning;
            _previousIsWalking = isWalking;
        }

        private void StartAnimationIfNeeded(Direction2D direction, bool isSpinning, bool isWalking)
        {
            StopAnimation();
            if (isWalking || isSpinning)
            {
                StartCoroutine(AnimationRoutine(direction, isSpinning));
            }
        }

        private void StopAnimation()
        {
            StopAllCoroutines();
            ResetView();
        }

        private void ResetView()
        {
            _frame.Value = 0;
            _currentDirection.Value = _directionData.CurrentDirection;
        }

        private IEnumerator AnimationRoutine(Direction2D direction, bool isSpinning)
        {
            _currentDirection.Value = direction;
            var frameCount = GetFrameCountInit(direction, isSpinning);
            // One step per 1/_animationSpeed seconds, about 0.133 s at the default 7.5; the wait
            // object is reused across iterations.
            var wfs = new WaitForSeconds(1f / _animationSpeed);
            while (true)
            {
                if (isSpinning)
                {
                    _frame.Value = 0;
                    _currentDirection.Value = GetSpineDirectionFromFrameCount(frameCount);
                }
                else
                {
                    _frame.Value = frameCount;
                }
                frameCount++;
                yield return wfs;
            }
        }

        /// <summary>
        /// Returns the position of the current direction in the spin cycle, so a spin starts at the
        /// current facing. For example, Down gives 2, so the first steps show Down, then Right,
        /// then Up at count 4. Walking starts at frame 1, so the first sprite shown after standing
        /// is index 1, not the standing index 0.
        /// </summary>
        private int GetFrameCountInit(Direction2D direction, bool isSpinning)
        {
            if (isSpinning)
            {
                return direction switch
                {
                    Direction2D.Up => 0,
                    Direction2D.Left => 1,
                    Direction2D.Down => 2,
                    Direction2D.Right => 3,
                    _ => 0,
                };
            }
            return 1;
        }

        private Direction2D GetSpineDirectionFromFrameCount(int frameCount)
        {
            var remainder = frameCount % 4;
            return remainder switch
            {
                0 => Direction2D.Up,
                1 => Direction2D.Left,
                2 => Direction2D.Down,
                3 => Direction2D.Right,
                _ => Direction2D.Up,
            };
        }
    }
}
