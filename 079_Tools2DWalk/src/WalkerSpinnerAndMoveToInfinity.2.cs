/*
 * When a walker triggers it, this component marks the walker as spinning, optionally plays a
 * sound, cancels click-to-move and sets its collider's trigger flag. It then walks the walker to
 * the spin center, unless that step is skipped, and from there toward this object's stored
 * direction value. A use flag blocks re-triggering until the outward walk starts.
 */
using UnityEngine;
using Tools;
using UniRx;
using Tools2D.Direction;

namespace Tools2D.Walk
{
	[RequireComponent(typeof(DirectionDataContainer))]
	public class WalkerSpinnerAndMoveToInfinity : MonoBehaviour, ITriggerable
	{
		[SerializeField]
		private Optional<GameSound> _sound = default;
		[SerializeField]
		private float _speedFactor = 1f;
		[SerializeField]
		private Transform _spinCenterPosition = default;
		[SerializeField]
		private bool _dontForcePositionToCenter = default;
		[SerializeField]
		private bool _disableColliderDuringSpin = true;
		
		private DirectionDataContainer _directionData = default;
		private AudioSource _audioSource = default;
		/// <summary>
		/// Set on trigger and cleared when the outward walk begins, so triggers arriving while
		/// walking to the center are ignored.
		/// </summary>
		private bool _isUsed = default;

		void Awake()
		{
			_directionData = GetComponent<DirectionDataContainer>();
			if(_sound.Enabled)
			{
				_audioSource = GetComponentInParent<AudioSource>();
			}
		}

		public void Trigger(GameObject source)
		{
			if(_isUsed)
				return;
			
			WalkManager walkManager = source.GetComponentInParent<WalkManager>();
			if(walkManager == null)
				return;
			
			walkManager.GetComponent<DirectionDataContainer>().SetIsSpinning(true);

			if(_sound.Enabled)
			{
				_audioSource.PlayGameSound(_sound.Value, true);
			}

			if(walkManager.TryGetComponent<ClickToMoveController>(out var clickToMove))
				clickToMove.Cancel();
			
			// With the default true, the walker's collider becomes a trigger for the spin.
			walkManager.GetComponent<Collider2D>().isTrigger = _disableColliderDuringSpin;
			_isUsed = true;

			if(_dontForcePositionToCenter)
			{
				MoveTargetToInfinity(walkManager);
				return;
			}

			// The outward walk starts when WalkTo emits; AddTo disposes the subscription if this
			// GameObject is destroyed first.
			walkManager.WalkTo(_spinCenterPosition.position, _speedFactor).Subscribe(_ => {
				MoveTargetToInfinity(walkManager);
			})
			.AddTo(gameObject);
		}

		void MoveTargetToInfinity(WalkManager walkManager)
		{
			// Clearing here lets the component be triggered again once the walker heads outward.
			_isUsed = false;
			walkManager.WalkTo(_directionData.DirectionProperty.Value, _speedFactor);
		}

		public bool HasNoEffect() => false;
	}
}
