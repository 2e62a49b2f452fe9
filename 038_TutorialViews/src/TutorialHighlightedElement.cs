/*
 * Marks a UI element that tutorial steps can highlight, identified by a key and an index.
 */
using UnityEngine;
using Tools;

namespace Tutorial.Views
{
    public class TutorialHighlightedElement : MonoBehaviour
    {
        [SerializeField] private StringDataHolder _key;
        [SerializeField] private Optional<GameObject> _parentListElement;

        public string Key => _key.Value;
        private RectTransform _rectTranform;

        public RectTransform RectTransform
        {
            get
            {
                if (_rectTranform == null)
                {
                    _rectTranform = GetComponent<RectTransform>();
                }

                return _rectTranform;
            }
        }

        /// <summary>
        /// Uses the sibling index of the optional parent list element when it is enabled, otherwise
        /// this object's own; the highlighter compares this with the step's
        /// HighlightedElementIndex.
        /// </summary>
        public int GetIndex()
        {
            return (_parentListElement.Enabled ? _parentListElement.Value.transform : transform).GetSiblingIndex();
        }
    }
}
