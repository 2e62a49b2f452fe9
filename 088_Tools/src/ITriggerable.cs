/*
 * Contract for components fired by triggers. Cancel defaults to doing nothing.
 */
using UnityEngine;

namespace Tools
{
    public interface ITriggerable
    {
        void Trigger(GameObject source);

        bool HasNoEffect();

        public void Cancel()
        {
        }
    }
}
