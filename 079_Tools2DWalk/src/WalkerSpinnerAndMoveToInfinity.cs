/*
 * When triggered by an object with a WalkManager in its parents, marks that walker as spinning and
 * optionally plays a sound. It also cancels click-to-move and sets its collider's trigger flag. It
 * then sends the walker endlessly in this object's current direction, either at once or after
 * first walking to the spin center. _isUsed blocks further triggers until that final walk starts.
 */
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    [RequireComponent(typeof(DirectionDataContainer))]
    public class WalkerSpinnerAndMoveToInfinity : MonoBehaviour, ITriggerable
    {
        [SerializeField] private Optional<GameSound> _sound;
        [SerializeField] private float _speedFactor = 1f;
        [SerializeField] private Transform _spinCenterPosition;
        [SerializeField] private bool _disableColliderDuringSpin = true;
        [SerializeField] private bool _dontForcePositionToCenter;
        
        private DirectionDataContainer _directionData;
        private AudioSource _audioSource;

        /// <summary>
        /// Set when a spin starts and cleared in MoveTargetToInfinity, so triggers that arrive
        /// while walking to the center are ignored.
        /// </summary>
        private bool _isUsed;

        private void Awake()
        {
            _directionData = GetComponent<DirectionDataContainer>();
            if (_sound.Enabled)
            {
                // Only looked up when a sound is enabled, and the same condition guards its use in
                // Trigger.
                _audioSource = GetComponentInParent<AudioSource>();
            }
        }

        public void Trigger(GameObject source)
        {
            if (_isUsed)
            {
                return;
            }
            
            // The parent search lets a trigger from a child collider reach the walker's root.
            WalkManager walkManager = source.GetComponentInParent<WalkManager>();
            if (walkManager == null)
            {
                return;

            }
            walkManager.GetComponent<DirectionDataContainer>().SetIsSpinning(true);
            if (_sound.Enabled)
            {
                _audioSource.PlayGameSound(_sound.Value, true);
            }

            if (walkManager.TryGetComponent(out ClickToMoveController clickController))
            {
                clickController.Cancel();
            }

            // Assigns the flag's value directly, so with the flag off the collider is set to a
            // solid collider rather than left unchanged.
            walkManager.GetComponent<Collider2D>().isTrigger = _disableColliderDuringSpin;

            _isUsed = true;
            if (_dontForcePositionToCenter)
            {
                MoveTargetToInfinity(walkManager);
            }
            else
            {
                // The returned stream emits on reaching the center, and also when Stop is called,
                // since Stop raises the reached signal.
                walkManager.WalkTo(_spinCenterPosition.position, _speedFactor)
                    .Subscribe(_ => { MoveTargetToInfinity(walkManager); })
                    .AddTo(gameObject);
            }
        }

        private void MoveTargetToInfinity(WalkManager walkManager)
        {
            _isUsed = false;
            // The direction comes from this object's container, not from the walker's, and
            // WalkTo(Direction2D) sets a target 9999 units away.
            walkManager.WalkTo(_directionData.DirectionProperty.Value, _speedFactor);
        }

        /// <summary>
        /// Always reports that triggering has an effect.
        /// </summary>
        public bool HasNoEffect() => false;
    }
}
