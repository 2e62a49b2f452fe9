/*
 * Fires the base trigger with the entering collider's GameObject as source.
 */
using Tools;
using UnityEngine;

namespace Tools2D
{
    public class TriggerOnEnter2D : BaseTrigger
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Trigger(collision.gameObject);
        }
    }
}
