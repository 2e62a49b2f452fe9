/*
 * Skips the current sequence of the nearest ActionSequenceStarter on this object or its parents
 * when triggered, so it needs no Inspector reference.
 */
using Tools;
using UnityEngine;

namespace ActionSequence
{
    /// <summary>
    /// 該当するシーケンスを強制終了します。
    /// </summary>
    public class ActionSequenceFinisher : MonoBehaviour, ITriggerable
    {
        ActionSequenceStarter _actionSequenceStarter;

        /// <summary>
        /// The lookup runs once here and is cached; GetComponentInParent also checks this
        /// GameObject itself.
        /// </summary>
        void Awake()
        {
            // 親の最も近いStarterを取ってくることにした。
            _actionSequenceStarter = GetComponentInParent<ActionSequenceStarter>();
        }

        public bool HasNoEffect()
            => false;

        public void Trigger(GameObject source)
            => _actionSequenceStarter.SkipCurrentSequence();
    }
}
