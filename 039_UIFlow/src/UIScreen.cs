using UnityEngine;
using UniRx;

namespace UIFlow
{
    /// <summary>
    /// Only one screen on a layer can be visible.
    /// Screen changes descriptions : 
    /// 
    /// - When a screen is open, it becomes visible and stays opened. All other screens on the same layer don't close but become invisible.
    /// - When a screen is close, it becomes invisible and closed. The previous added screen to stack on the same layer (if any) becomes visible (respectiveley not invisible).
    ///
    /// If a child screen is closed, parent screen will close if all his childs are closed as well.
    ///
    ///
    /// For display purpose :
    ///    * If a screen is open (even if not visible) on the stack, its game object is active.
    ///    * If a screen is closed, its game object is inactive.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/UIFlow/Screen")]
    public class UIScreen : ScriptableObject
    {
        [SerializeField]
        private UIScreenLayer _layer;
        
        [SerializeField]
        private UIScreenStack _stack;

        [SerializeField]
        private bool _dontCloseOnBack;

        /// <summary>
        /// Both flags are reactive so displayers, sounds and material switchers follow stack
        /// changes without polling.
        /// </summary>
        private readonly ReactiveProperty<bool> _isInStack = new ReactiveProperty<bool>();
        private readonly ReactiveProperty<bool> _isVisible = new ReactiveProperty<bool>();

        public UIScreenLayer Layer => _layer;
        public IReadOnlyReactiveProperty<bool> IsInStack => _isInStack;
        public IReadOnlyReactiveProperty<bool> IsVisible => _isVisible;

        public bool DontCloseOnBack => _dontCloseOnBack;
        
        internal void SetIsInStack(bool inStack)
        {
            _isInStack.Value = inStack;
        }

        internal void SetIsVisible(bool isVisible)
        {
            _isVisible.Value = isVisible;
        }

        /// <summary>
        /// Every operation delegates to the shared stack asset, which owns all state changes; the
        /// setters below are internal so only the stack drives them.
        /// </summary>
        public void Open() => _stack.Open(this);
        
        /// <summary>
        /// Closing first empties every layer, so the opened screen ends up alone at the bottom of
        /// the stack.
        /// </summary>
        public void CloseAllThenOpen()
        {
            _stack.CloseAll();
            Open();
        }

        public void OpenWithReplace() => _stack.OpenWithReplace(this);
        public void Close() => _stack.Close(this);
        /// <summary>
        /// Closes every screen above the last occurrence of this one and leaves this screen open.
        /// </summary>
        public void CloseAllScreenUntilMe() => _stack.CloseUntil(this);
    }
}
