/*
 * Detects pointer clicks on TextMeshPro links, publishes them as TMPLinkClickInfo through
 * OnLinkClicked, and publishes the id of the last selected link through OnLinkUnselected. Each
 * click first announces the unselection, then looks for a link under the pointer. If one is found,
 * it is emitted and stored as the current selection. When _unselectOnClick is set, a touch release
 * also announces the unselection.
 */
using System;
using TextTools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;


namespace InputSystemTools.Views
{
    [RequireComponent(typeof(TMP_Text))]
    public class TMPLinkSelector : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool _unselectOnClick = true;
        private readonly Subject<TMPLinkClickInfo> _onLinkClicked = new Subject<TMPLinkClickInfo>();
        public IObservable<TMPLinkClickInfo> OnLinkClicked => _onLinkClicked;
        private readonly Subject<string> _onLinkUnselect = new Subject<string>();
        public IObservable<string> OnLinkUnselected => _onLinkUnselect;

        private TMP_Text _text;
        private TMPLinkClickInfo _currentSelection;
        public TMP_Text Text => _text;

        private void Awake()
        {
            _text = GetComponent<TMP_Text>();
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unselection comes first so listeners can clear the previous link before a new one is
            // announced; this also happens for clicks that hit no link.
            UnSelect();
            var index = TMP_TextUtilities
                .FindIntersectingLink(_text, eventData.position, null);
            // FindIntersectingLink returns -1 when no link is under the pointer; a null camera is
            // what TextMeshPro expects for overlay canvases.
            if(index == -1)
            {
                return ;
            }
            var linkInfo = _text.textInfo.linkInfo[index];
            var clickInfo = GetClickInfo(linkInfo, eventData);
            _onLinkClicked.OnNext(clickInfo);
            _currentSelection = clickInfo;
        }

        private void Update()
        {
            // When _unselectOnClick is on, a touch release anywhere also unselects.
            if(_unselectOnClick && InputUtils.IsTouchUp())
            {
                UnSelect();
            }
        }

        /// <summary>
        /// Describes the character nearest the pointer in world space, with its position at the
        /// left edge and mid-height. Corners (10,20) and (18,40) give position (10,30), height 20
        /// and width 8.
        /// </summary>
        private TMPLinkClickInfo GetClickInfo(TMP_LinkInfo linkInfo, PointerEventData eventData)
        {
            var characterIndex = TMP_TextUtilities
                .FindNearestCharacter(_text, eventData.position, null, false);
            var charInfo = _text.textInfo.characterInfo[characterIndex];

            var bottomLeft = _text.transform.TransformPoint(charInfo.bottomLeft);
            var topRight = _text.transform.TransformPoint(charInfo.topRight);
            var position =  new Vector2(bottomLeft.x,
                (topRight.y + bottomLeft.y)/2f);
            var height = topRight.y - bottomLeft.y;
            var width = topRight.x - bottomLeft.x;
            return new TMPLinkClickInfo(linkInfo, position, height, width);
        }

        private void UnSelect()
        {
            // Emits the id of the stored selection. The stored value is not cleared, so later
            // unselections repeat the same id.
            _onLinkUnselect.OnNext(_currentSelection.LinkInfo.GetLinkID());
        }
    }
}
