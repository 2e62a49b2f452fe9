/*
 * Plays every assigned animator each time the selected location's reactive property emits. It
 * subscribes while the component is enabled and drops the subscription when disabled. A flag
 * decides whether the value already held at subscription time also fires the animators.
 */
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class AnimationTriggerOnSelectedLocationChanged : MonoBehaviour
    {
        #region EXPOSED_FIELDS

        [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;
        [SerializeField] private BasicAnimator[] _animators;
        [SerializeField] private bool _skipLastValueOnSubscribe;

        #endregion

        #region FIELDS

        /// <summary>
        /// Holds the live subscription; assigning a new one disposes the previous one, so repeated
        /// enable cycles never stack subscriptions.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        #endregion

        #region UNITY_CALLBACKS

        private void Awake()
        {
            // Ties the serial disposable to the GameObject so the last subscription is also
            // released on destroy.
            _disposable.AddTo(gameObject);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void OnEnable()
        {
            IReactiveProperty<LocationData> property = _selectedLocation.Property;
            if (_skipLastValueOnSubscribe)
            {
                _disposable.Disposable = property
                    .SkipLatestValueOnSubscribe()
                    .Subscribe(_ => Animate());
            }
            else
            {
                _disposable.Disposable = property
                    .Subscribe(_ => Animate());
            }
        }

        #endregion

        #region Private methods

        private void Animate()
        {
            _animators.ForEach(a => a.Animate(null, 0f, -1f));
        }

        #endregion
    }
}
