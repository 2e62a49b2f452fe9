/*
 * Shows an interactable on a clickable button and passes clicks to an interactor. Init stores the
 * interactor and refreshes the visuals from the interactable: its sprite if it has one, otherwise
 * an NPC data panel when it is an NPCInteractable, plus its background color. Init must run before
 * a click, since the click path reads the stored interactor.
 */
using Tools2D.Interaction;
using Tools2D.NPC;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace RPG2D.Views
{
    public class InteractionButton : BasicButton
    {
        [SerializeField] private Image _interactibleImage;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private NPCReactiveDataContainer _npcData;
        private Interactor _interactor;

        protected override void ClickAction()
        {
            Interact();
        }

        public void Init(IInteractable interactable, Interactor interactor)
        {
            _interactor = interactor;
            
            RefreshImageView(interactable);
            RefreshImageBackground(interactable);
        }

        private void RefreshImageView(IInteractable interactable)
        {
            var image = interactable.Image;
            // Hidden first so a panel left from an earlier NPC target does not stay visible when
            // the button is set up for another target.
            _npcData.gameObject.SetActive(false);

            if (image == null)
            {
                // Without a sprite the image slot is hidden, and only NPC targets get their data
                // panel in its place.
                _interactibleImage.enabled = false;

                var npcInteractable = CastToNPCInteractableIfPossible(interactable);

                if (npcInteractable != null)
                {
                    _npcData.gameObject.SetActive(true);
                    _npcData.SetValue(npcInteractable.NpcData, false);
                }
                return;
            }

            _interactibleImage.enabled = true;
            _interactibleImage.sprite = image;
        }

        private NPCInteractable CastToNPCInteractableIfPossible(IInteractable interactable)
        {
            var npcInteractable = interactable as NPCInteractable;

            if ((object)npcInteractable != null) return npcInteractable;

            return null;
        }

        private void RefreshImageBackground(IInteractable interactable)
        {
            _backgroundImage.color = interactable.Color;
        }

        private void Interact()
        {
            _interactor.Interact();
        }
    }
}
