/*
 * Fires the triggerables on every enable, including the first activation.
 */
using UnityEngine;

namespace Tools
{
    public class TriggerOnEnable : BaseTrigger
    {
        private void OnEnable()
        {
            Trigger();
        }
    }
}
