/*
 * On every pointer click, asks the shared UIButtonSoundPlayer instance to play the configured
 * sound; when no instance exists, the click is silent.
 */
namespace UITools
{
    using Tools;
    using UnityEngine.EventSystems;
    using UnityEngine;

    public class ButtonSoundHandler : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GameSound _sound;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            Singleton<UIButtonSoundPlayer>.Instance?.PlaySound(_sound);
        }
    }
}
