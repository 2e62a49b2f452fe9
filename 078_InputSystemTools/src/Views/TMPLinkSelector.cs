/*
 * Detects pointer clicks on link regions of a TMP_Text and publishes them as events. Each click
 * first emits an unselect carrying the previous selection's link id. If a link was hit, it then
 * emits a TMPLinkClickInfo holding the link and the clicked character's world-space position and
 * size, and stores that as the current selection. When _unselectOnClick is set, a touch release
 * seen in Update also emits an unselect.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using TextTools;

namespace InputSystemTools.Views
{
    /// <summary>
    /// Immutable data for one link click: the link plus the clicked character's world-space anchor
    /// point and size.
    /// </summary>
    public readonly struct TMPLinkClickInfo
    {
        /// <summary>
        /// The x is the character's left edge and the y is its vertical centre.
        /// </summary>
        public readonly Vector2 Position;
        public readonly float Height;
        public readonly float Width;
        public readonly TMP_LinkInfo LinkInfo;

        public TMPLinkClickInfo(TMP_LinkInfo linkInfo, Vector2 position, float height, float width)
        {
            Position = position;
            LinkInfo = linkInfo;
            Height = height;
            Width = width;
        }

        public bool IsEmpty() => LinkInfo.IsEmpty();
    }

    [RequireComponent(typeof(TMP_Text))]
    public class TMPLinkSelector : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool _unselectOnClick = true;

        private readonly Subject<TMPLinkClickInfo> _onLinkClicked = new Subject<TMPLinkClickInfo>();
        private readonly Subject<string> _onLinkUnselect = new Subject<string>();

        private TMP_Text _text;
        private TMPLinkClickInfo _currentSelection;

        public IObservable<TMPLinkClickInfo> OnLinkClicked => _onLinkClicked;

        public IObservable<string> OnLinkUnselected => _onLinkUnselect;

        public TMP_Text Text => _text;

        private void Awake()
        {
            _text = GetComponent<TMP_Text>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unselecting first means a click outside any link still clears the previous
            // highlight.
            UnSelect();
            // The result indexes textInfo.linkInfo and is -1 when no link is under the pointer;
            // the null camera is TMP's convention for screen-space-overlay canvases.
            int characterID = TMP_TextUtilities.FindIntersectingLink(_text, eventData.position, null);
            if (characterID == -1)
            {
                return;
            }

            TMP_LinkInfo linkInfo = _text.textInfo.linkInfo[characterID];
            TMPLinkClickInfo clickInfo = GetClickInfo(linkInfo, eventData);
            _onLinkClicked.OnNext(clickInfo);

            _currentSelection = clickInfo;
        }

        private void Update()
        {
            if (_unselectOnClick && InputUtils.IsTouchUp())
            {
                UnSelect();
            }
        }

        private TMPLinkClickInfo GetClickInfo(TMP_LinkInfo linkInfo, PointerEventData eventData)
        {
            // Finds the character nearest the pointer, including invisible ones, to measure the
            // clicked glyph.
            int characterID = TMP_TextUtilities.FindNearestCharacter(_text, eventData.position, null, false);
            TMP_CharacterInfo charInfo = _text.textInfo.characterInfo[characterID];

            Vector3 bottomLeft = _text.transform.TransformPoint(charInfo.bottomLeft);
            Vector3 topRight = _text.transform.TransformPoint(charInfo.topRight);
            // Example: bottomLeft (10,20) and topRight (18,40) give position (10,30), height 20
            // and width 8.
            Vector2 center = new Vector2(bottomLeft.x, (topRight.y + bottomLeft.y) / 2f);

            float height = topRight.y - bottomLeft.y;
            float width = topRight.x - bottomLeft.x;
            return new TMPLinkClickInfo(linkInfo, center, height, width);
        }

        private void UnSelect()
        {
            // Emits the id of the last clicked link, which is kept in _currentSelection.
            _onLinkUnselect.OnNext(_currentSelection.LinkInfo.GetLinkID());
        }
    }
}
