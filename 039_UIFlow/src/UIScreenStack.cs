/*
 * Keeps the ordered list of open screens and drives each screen's in-stack and visible flags.
 * Opening appends a screen and hides the previous top screen of its layer. Closing at an index
 * removes every entry from the top down to that index and re-shows each layer's new top screen. It
 * may then close a parent screen whose children are all gone. A screen can appear more than once;
 * lookups use its last occurrence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace UIFlow
{
    [CreateAssetMenu(menuName = "Scriptables/UIFlow/Stack")]
    public class UIScreenStack : ScriptableObject
    {
        private readonly ReactiveCollection<UIScreen> _stack = new ReactiveCollection<UIScreen>();

        public IReactiveCollection<UIScreen> Stack => _stack;
        
        public int Count => _stack.Count;

        public void Open(UIScreen screen)
        {
            AddScreenToStack(screen);
        }

        private void AddScreenToStack(UIScreen screen)
        {
            // A screen already on top of its layer is not appended again, but its flags are still
            // set. Example: on one layer, [A,B] plus Open(A) gives [A,B,A] and hides B.
            var lastScreenOfLayer = GetLastScreenOfLayer(screen.Layer);
            if (lastScreenOfLayer != screen)
            {
                _stack.Add(screen);
            }
            
            screen.SetIsInStack(true);
            screen.SetIsVisible(true);
                
            if (lastScreenOfLayer != null && lastScreenOfLayer != screen)
            {
                lastScreenOfLayer.SetIsVisible(false);
            }
        }

        private void RemoveScreenFromStack(UIScreen screen)
        {
            // Only the last occurrence is removed, so the in-stack flag stays true while an
            // earlier copy remains.
            RemoveLast(screen);
            if (!_stack.Contains(screen))
            {
                screen.SetIsInStack(false);
            }
            
            screen.SetIsVisible(false);

            // The new top screen of that layer becomes visible; closing B from [A,B] on one layer
            // shows A.
            var last = GetLastScreenOfLayer(screen.Layer);
            if (last != null)
            {
                last.SetIsVisible(true);
            }
        }

        public bool Close(UIScreen screen)
        {
            var index = GetLastIndexOf(screen);
            if (index == -1)
            {
                return false;
            }  
            
            return Close(index);
        }

        private bool Close(int index, bool isReplace = false,  bool isBack = false)
        {
            int count = _stack.Count;
            if (count == 0 || index < 0 || index >= count)
            {
                return false;
            }

            // Entries are collected top-down before removal, so the indices stay valid while the
            // list shrinks.
            var toClose = new List<UIScreen>();
            for (int i = count - 1; i >= index; i--)
            {
                toClose.Add(_stack[i]);
            }

            foreach (var screen in toClose)
            {
                // In back mode, a DontCloseOnBack screen stops the sweep and keeps it and every
                // screen below it open.
                if (isBack && screen.DontCloseOnBack)
                {
                    break;
                }
                
                RemoveScreenFromStack(screen);
            }

            // With index 0, no entry remains below to act as a parent.
            if (index == 0) return true;
            
            if (!isReplace)
            {
                // Example: [P,C] with C a child of P. Closing C leaves P on top with no stacked
                // children, so P closes too, and this can climb further.
                if (_stack[index - 1] is UIScreenParent parentToClose && parentToClose.AreAllChildrenClosed())
                {
                    Close(parentToClose);
                }
            }

            return true;
        }

        public void CloseUntil(UIScreen screen)
        {
            var lastIndex = GetLastIndexOf(screen);
            // Does nothing when the screen is absent or already on top.
            if (lastIndex < 0 || lastIndex + 1 >= _stack.Count) return;
            
            // Close looks up that screen's last occurrence and removes from there to the top.
            Close(_stack[lastIndex + 1]);
        }

        public void OpenWithReplace(UIScreen screen)
        {
            var last = GetLast();
            // Already visible on top means nothing changes.
            if (screen.IsVisible.Value && last == screen) return;
            
            // Only a top screen on the same layer is replaced; otherwise this is a plain open.
            if (last != null && last.Layer == screen.Layer)
            {
                // isReplace skips the parent auto-close that a normal close would trigger.
                CloseLast(true);
            }

            Open(screen);
        }

        public bool CloseLast(bool isReplace = false, bool isBack = false)
        {
            // On an empty stack the index is -1, which Close rejects, so this returns false.
            return Close(_stack.Count - 1, isReplace, isBack);
        }

        public void CloseAll()
        {
            // Back mode is off here, so DontCloseOnBack cannot stop the clearing.
            Close(0);
        }

        public bool Contains(UIScreen screen)
        {
            return _stack.Contains(screen);
        }

        private UIScreen GetLastScreenOfLayer(UIScreenLayer layer)
        {
            // Null when no stacked screen uses the layer.
            return _stack.LastOrDefault((s) => s.Layer == layer);
        }

        private int GetLastIndexOf(UIScreen screen)
        {
            // Scans from the top; stays -1 when the screen is absent.
            var index = -1;
            for (int i = _stack.Count - 1 ; i >= 0 ; i--)
            {
                if (_stack[i] != screen) continue;
                index = i;
                break;
            }

            return index;
        }

        private bool RemoveLast(UIScreen screen)
        {
            var index = GetLastIndexOf(screen);
            if (index == -1) return false;

            _stack.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// UnityEngine.Object converts to bool, so this is true when any stacked screen uses the
        /// layer.
        /// </summary>
        public bool HasAnyScreenOfType(UIScreenLayer layer) => GetLastScreenOfLayer(layer);
        public bool HasAnyScreenOfTypes(UIScreenLayer[] layers) => _stack.Any((s) => layers.Contains(s.Layer));

        public bool IsEmpty() => _stack.Count == 0;

        public UIScreen GetLast()
        {
            var count = _stack.Count;
            // Null when the stack is empty.
            return count > 0 ? _stack[count - 1] : null;
        }

        public void Log()
        {
        }
    }
}
