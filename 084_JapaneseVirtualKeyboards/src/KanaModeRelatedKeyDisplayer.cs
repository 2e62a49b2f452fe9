/*
 * Shows this object only while the container's IsKatakana equals _isKatakanaKey, following every
 * mode change.
 */
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    internal sealed class KanaModeRelatedKeyDisplayer : MonoBehaviour
    {
        #region Attributes

        [SerializeField] private bool _isKatakanaKey;
        #endregion
        
        #region API

        private void Start()
        {
            var data = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            // The subscription is tied to destruction rather than disabling, so a hidden object
            // still reappears when the mode flips back.
            data.IsKatakana.Subscribe(isKatakana =>
            {
                Show(isKatakana == _isKatakanaKey);
            }).AddTo(gameObject);
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }


        #endregion
    }
}
