using System;
using System.Collections;
using System.Collections.Generic;
using Tools.Interfaces;

namespace Tools
{
    /// <summary>
    /// Action that is executed when canceled.
    /// </summary>
    public class CancelableAction : ICancelable
    {
        private readonly Action _action;
        public readonly string Tag;

        public CancelableAction(Action action, string tag = "") {
            _action = action;
            Tag = tag;
        }

        public void Cancel() {
            // Built with a null action, Cancel does nothing.
            _action?.Invoke();
        }
    }
    
    /// <summary>
    /// Small helper that hold a stack that order the orders that can be cancelled from the least recently added
    /// to the most.
    /// Useful to cancel predicaments one after the other.
    /// </summary>
    public class CancelableActionStack
    {
        private static CancelableActionStack _instance;
        /// <summary>
        /// Created lazily, so there is one shared stack per program run.
        /// </summary>
        public static CancelableActionStack Instance => _instance ?? (_instance = new CancelableActionStack());
        
        private readonly Stack<CancelableAction> _stack = new Stack<CancelableAction>();

        public CancelableAction Add(CancelableAction cancelable) {
            _stack.Push(cancelable);
            return cancelable;
        }
        /// <summary>
        /// Pops and cancels every entry above element, newest first. The element itself is canceled
        /// only when alsoTriggerAction is true. If element is absent, this empties the stack and
        /// cancels every entry.
        /// </summary>
        public void Remove(CancelableAction element, bool alsoTriggerAction = true) {
            if (element == null || _stack.Count == 0) return;
            do {
                var action = _stack.Pop();
                if (action != element || alsoTriggerAction) {
                    action.Cancel();
                }
                if (action == element) break;
            } while (_stack.Count > 0);
        }

        public bool CancelLastAction() {
            if (_stack.Count == 0) {
                return false;
            }
            var lastElement = _stack.Pop();
            // Null entries are skipped, and the next entry down is canceled instead.
            if (lastElement == null) {
                return CancelLastAction(); // It's was previously removed, so we try again.
            }
                
            lastElement.Cancel();
            return true;

        }
        
        /// <summary>
        /// Drops every entry without calling Cancel on any of them.
        /// </summary>
        public void Clear() {
            _stack.Clear();
        }
    }
}
