using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    /// <summary>
    /// Holds a reference to a kana data container set in the Inspector and shows it read-only, for
    /// objects that cannot find it through their parents.
    /// </summary>
    public class VirtualKeyboardKanaDataContainerReferenceHolder : MonoBehaviour
    {
        public VirtualKeyboardKanaDataContainer Container => _container;

        [SerializeField]
        private VirtualKeyboardKanaDataContainer _container = null;
    }
}
