/*
 * Mutes the IMutable component on the same GameObject while a matching action sequence runs. It
 * listens to the global started and finished events and unmutes on a finish that passes the same
 * filter. Both subscriptions are tied to the GameObject, so they end when it is destroyed.
 */
using Tools;
using UniRx;
using UnityEngine;
using Tools.Interfaces;
using System.Linq;

namespace ActionSequence
{
    /// <summary>
    /// Mute during Action Sequences.
    /// </summary>
    [RequireComponent(typeof(IMutable))]
    public class MuterDuringActionSequence : MonoBehaviour
    {
        [SerializeField] bool _onlyForPlayerRelatedSequences = true;
        [SerializeField, Tooltip("If not precised, mute during all the action sequences.")] string[] _sequenceTags;

        IMutable _mutable;

        void Awake()
        {
            // Fetched in Awake so that the component is in place before Start subscribes to the
            // events.
            _mutable = GetComponent<IMutable>();
        }

        void Start()
        {
            ActionSequenceEvents.Instance.OnActionSequenceStarted
                .Subscribe(MuteIfNeeded)
                .AddTo(gameObject);
            
            ActionSequenceEvents.Instance.OnActionSequenceFinished
                .Subscribe(t => UnMuteIfNeeded(t.Item1))
                .AddTo(gameObject);
        }

        void MuteIfNeeded(ActionSequenceStarter sequenceStarter)
        {
            if (!IsConcerned(sequenceStarter)) return;
            _mutable.Mute();
        }

        void UnMuteIfNeeded(ActionSequenceStarter sequenceStarter)
        {
            if (!IsConcerned(sequenceStarter)) return;
            _mutable.Unmute();
        }

        /// <summary>
        /// A non-empty tag list takes precedence over the player flag; otherwise the player flag
        /// decides; with neither, every sequence matches. With tags {"Intro"}, only starters tagged
        /// "Intro" match, whether or not they involve the player.
        /// </summary>
        bool IsConcerned(ActionSequenceStarter sequenceStarter)
        {
            if (!_sequenceTags.IsNullOrEmpty())
                return _sequenceTags.Contains(sequenceStarter.Tag);

            if (_onlyForPlayerRelatedSequences)
                return sequenceStarter.IsRelatedToPlayer;

            return true;
        }
    }
}
