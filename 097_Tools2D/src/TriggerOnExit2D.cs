using Tools;
using UnityEngine;

namespace Tools2D
{
    public class TriggerOnExit2D : BaseTrigger
    {
        [SerializeField]
        private bool _sourceIsCollision = true;

        /// <summary>
        /// /!\ Not same as on trigger enter!
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            // The source is either the exiting object or this trigger's own object, depending on
            // _sourceIsCollision.
            Trigger(_sourceIsCollision ? collision.gameObject : gameObject);
        }
    }
}
