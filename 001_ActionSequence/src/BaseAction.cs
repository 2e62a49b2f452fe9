/*
 * Defines serializable sequence steps, each of which can either run through PerformAction or jump
 * straight to its end state through SkipAction. PerformAction returns an observable that emits one
 * Unit when the step is done. The enable, collider, object and teleport actions apply their change
 * by calling SkipAction and emit at once, so running and skipping end in the same state. The fade
 * and wait actions emit after a delay. The particle and sound actions fire their effect but do
 * nothing when skipped. No action here reads the previousAction argument.
 */
using System;
using UniRx;
using UnityEngine;
using Tools;
using UITools.Animation;
using Debug = UnityEngine.Debug;

namespace ActionSequence
{
    [Serializable]
    public abstract class BaseAction
    {
        public bool RunInParallel => _runInParallel;

        /// <summary>
        /// Hidden from the inspector but still serialized, so each entry in a serialized list keeps
        /// its concrete class name.
        /// </summary>
        [SerializeField, HideInInspector] string _name;

        [SerializeField, Tooltip("If so, the next action starts at the same time as this action starts.")]
        bool _runInParallel;

        public BaseAction()
        {
            // GetType() returns the runtime subclass, so a TeleportAction stores "TeleportAction"
            // rather than "BaseAction".
            _name = GetType().Name;
        }

        /// <summary>
        /// Implementations here emit a single Unit, either immediately or after a delay, to signal
        /// that the step has finished.
        /// </summary>
        public abstract IObservable<Unit> PerformAction(BaseAction previousAction);
        /// <summary>
        /// Applies the action's final effect without waiting; actions that leave no lasting state
        /// keep it empty.
        /// </summary>
        public abstract void SkipAction();
        /// <summary>
        /// Empty default hook; no action in this file overrides it.
        /// </summary>
        public virtual void OnCancel() {}
    }

    public class EnableBehaviourAction : BaseAction
    {
        [SerializeField] MonoBehaviour _behaviour;
        [SerializeField] bool _enable;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            SkipAction();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            _behaviour.enabled = _enable;
        }
    }

    [Serializable]
    public class EnableCollider2DAction : BaseAction
    {
        [SerializeField] Collider2D _collider;
        [SerializeField] bool _enable;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            SkipAction();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            _collider.enabled = _enable;
        }
    }

    public class ObjectEnableAction : BaseAction
    {
        [SerializeField] GameObject _object;
        [SerializeField] bool _enable;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            SkipAction();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            _object.SetActive(_enable);
        }
    }

    public class ParticlePlayAction : BaseAction
    {
        [SerializeField] ParticleSystemStarter _particleStarter;
        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // Passes the starter's own GameObject as the argument to Trigger.
            _particleStarter.Trigger(_particleStarter.gameObject);
            return Observable.ReturnUnit();
        }

        public override void SkipAction() {}
    }

    public class PlaySoundAction : BaseAction
    {
        [SerializeField] AudioSource _source;
        [SerializeField] GameSound _sound;
        
        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            _source.PlayGameSound(_sound, true);
            return Observable.ReturnUnit();
        }

        public override void SkipAction() {}
    }

    public class ScreenFadeAction : BaseAction
    {
        [SerializeField] bool _fadeIn;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // The fade is started immediately, and the returned observable only marks the moment
            // it should be done.
            if (!_fadeIn)
                return FadeOutObservable();

            return FadeInObservable();
        }

        IObservable<Unit> FadeOutObservable()
        {
            ScreenFader.Instance.FadeOut();
            // Waits for the fader's own configured duration, so the step completes when the fade
            // does; ObserveOnMainThread delivers that completion on Unity's main thread.
            return Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(ScreenFader.Instance.FadeOutDuration))
                .ObserveOnMainThread();
        }

        IObservable<Unit> FadeInObservable()
        {
            ScreenFader.Instance.FadeIn();
            return Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(ScreenFader.Instance.FadeInDuration))
                .ObserveOnMainThread();
        }

        /// <summary>
        /// Goes in the same direction as PerformAction but passes 0 to the fader, so a skip still
        /// ends with the same screen state.
        /// </summary>
        public override void SkipAction()
        {
            if (_fadeIn)
            {
                ScreenFader.Instance.FadeIn(0);
                return;
            }

            ScreenFader.Instance.FadeOut(0);
        }
    }

    public class TeleportAction : BaseAction
    {
        [SerializeField] GameObject _object;
        [SerializeField] Transform _destination;
        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            SkipAction();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            // Copies only the world position; the object's rotation, scale and parent stay
            // unchanged.
            _object.transform.position = _destination.transform.position;
        }
    }

    public class WaitAction : BaseAction
    {
        [SerializeField] double _waitSec;

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // With _waitSec at 1.5, the Unit is emitted 1.5 seconds after subscription; SkipAction
            // is empty because waiting leaves no state behind.
            return Observable.ReturnUnit()
               .Delay(TimeSpan.FromSeconds(_waitSec));
        }

        public override void SkipAction() {}
    }
}
