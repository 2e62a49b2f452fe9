/*
 * Exposes a VirtualKeyboardKanaDataContainer assigned in the Inspector through the read-only
 * Container property.
 */
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class VirtualKeyboardKanaDataContainerReferenceHolder : MonoBehaviour
    {
        #region Attributes

        [SerializeField]
        private VirtualKeyboardKanaDataContainer _container;

        public VirtualKeyboardKanaDataContainer Container => _container;
        #endregion

        #region API

        #endregion
    }

}
