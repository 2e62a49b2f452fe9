/*
 * Serializable data for one tutorial step: its text, speaking character, dialogue box position,
 * the button and optional element to point at, arrow placement and a start delay. The properties
 * turn disabled optional fields into fixed fallback values (-1, null or Center), so readers need
 * not check Enabled themselves.
 */
using System;
using Tools;
using UIFlow;
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{
    [Serializable]
    public class TutorialStep
    {
        // ------ Nested Types -----
        public enum Position
        {
            Upper,
            Lower,
            Center
        }

        public enum HorizontalPosition
        {
            Center,
            Left,
            Right
        }


        // ------- Serialized Fields ------

        [SerializeField]
        private GameText _text = null;

        [SerializeField]
        private TutorialCharacter _character = null;

        [SerializeField]
        private Position _dialogueBoxPosition;

        [SerializeField]
        private StringDataHolder _buttonKey = null;
        
        [SerializeField]
        private Optional<int> _buttonIndexArrow;
        
        [SerializeField]
        private Optional<StringDataHolder> _highlightedElementKey;
        
        [SerializeField]
        private Optional<int> _hilightedElementIndex;

        [SerializeField]
        private Optional<HorizontalPosition> _arrowHorizontalPosition;

        [SerializeField]
        private float _delaySec = 0;
        // ------ Public Properties ------

        public GameText Text => _text;
        public TutorialCharacter Character => _character;
        public Position BoxPosition => _dialogueBoxPosition;

        public string ButtonKey => _buttonKey.Value;

        /// <summary>
        /// A disabled option reads as -1; HighlightedElementIndex follows the same rule.
        /// </summary>
        public int ButtonIndexArrow => _buttonIndexArrow.Enabled ? _buttonIndexArrow.Value : -1;

        /// <summary>
        /// Null both when the option is disabled and when it is enabled with no holder assigned.
        /// </summary>
        public string HighlightedElementKey => _highlightedElementKey.Enabled ? _highlightedElementKey.Value?.Value : null;

        public int HighlightedElementIndex => _hilightedElementIndex.Enabled ? _hilightedElementIndex.Value : -1;
        /// <summary>
        /// Falls back to Center when the option is disabled.
        /// </summary>
        public HorizontalPosition ArrowHorizontalPositon => _arrowHorizontalPosition.Enabled ? _arrowHorizontalPosition.Value : HorizontalPosition.Center;
        public float StartDelaySec => _delaySec;

        public StringDataHolder ButtonAsset => _buttonKey;

        /// <summary>
        /// Returns the holder itself when enabled, possibly null, whereas HighlightedElementKey
        /// returns its string.
        /// </summary>
        public StringDataHolder HiglightedElementAsset => _highlightedElementKey.Enabled ? _highlightedElementKey.Value : null;
    }

}
