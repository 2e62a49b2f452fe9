/*
 * Keeps a checked flag and mirrors it onto the _check object's active state, but only when Check
 * is called; until then _check keeps its scene state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public class CheckableElement : MonoBehaviour
    {
        [SerializeField] private GameObject _check;

        public bool IsChecked { get; private set; }

        public void Check(bool isChecked)
        {
            IsChecked = isChecked;
            UpdateView();
        }

        private void UpdateView()
        {
            _check.SetActive(IsChecked);
        }
    }
}
