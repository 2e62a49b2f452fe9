/*
 * Shows a random reaction line when a note is dropped on this NPC, fading the text in and out with
 * a DOTween sequence. OnEnable starts the text hidden. A drop counts only when a note is actually
 * being dragged, so other draggable objects are ignored.
 */
using DG.Tweening;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelreRo.Views
{
    public class NPCNoteDropReactionDisplayer : MonoBehaviour, IDropHandler
    {
        private const float DisplayDuration = 3;
        
        [SerializeField] private StringArrayDataHolder _possibleReactions;
        [SerializeField] private KanjiNoteReactiveVariable _draggedNote;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private TMP_Text _text;

        public void OnDrop(PointerEventData eventData)
        {
            // Both the pointer's dragged object and the shared dragged-note variable must be set.
            if (eventData.pointerDrag == null || _draggedNote.Value == null)
            {
                return;
            }
            
            var randomReaction = _possibleReactions.Value.PickOneRandomElement();
            
            DisplayReaction(randomReaction);
        }

        private void OnEnable()
        {
            _canvasGroup.alpha = 0f;
        }

        private void DisplayReaction(string reaction)
        {
            _text.text = reaction;

            Sequence sequence = DOTween.Sequence();

            // A zero-length fade makes the text visible at once. A fade from 1 to 1 then holds it
            // for 1.5 seconds, and the last step fades it out over 1.5 seconds, about 3 seconds in
            // total.
            sequence.Append( _canvasGroup.DOFade(1f, 0f) );
            sequence.Append( _canvasGroup.DOFade(1f, 1.5f)).SetEase(Ease.InOutCubic);
            sequence.Append( _canvasGroup.DOFade(0f, 1.5f)).SetEase(Ease.InOutCubic);
        }
    }
}
