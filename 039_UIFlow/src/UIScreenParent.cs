/*
 * A screen that lists child screens and reports whether none of them is still on the stack.
 */
using UnityEngine;
using System.Linq;

namespace UIFlow
{
    [CreateAssetMenu(menuName = "Scriptables/UIFlow/Screen Parent")]
    public class UIScreenParent : UIScreen
    {
        [SerializeField]
        private UIScreen[] _children;

        /// <summary>
        /// True for an empty child list.
        /// </summary>
        public bool AreAllChildrenClosed() => _children.All(c => !c.IsInStack.Value);
    }
}
