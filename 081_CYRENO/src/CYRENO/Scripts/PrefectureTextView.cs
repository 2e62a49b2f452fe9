/*
 * Shows the name of the prefecture held by the nearest PrefectureDataContainer on this object or a
 * parent, formatted by three inspector flags. A null value clears the text.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class PrefectureTextView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private bool _withIndex;
        [SerializeField] private bool _withoutStyle;
        [SerializeField] private bool _inKanji;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            // A container must exist on this object or one of its parents; GetComponentInParent
            // returns null otherwise, and the next line would throw.
            PrefectureDataContainer container = GetComponentInParent<PrefectureDataContainer>();
            container.Property
                .Subscribe(OnCurrentPrefectureChanged)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void OnCurrentPrefectureChanged(PrefectureData prefecture)
        {
            if (prefecture == null)
            {
                SetText("");
                return;
            }
            
            // The three flags are handed to GetPrefectureNameText in this order: index, style,
            // kanji.
            SetText(prefecture.GetPrefectureNameText(_withIndex, _withoutStyle, _inKanji));
        }

        #endregion
    }
}
