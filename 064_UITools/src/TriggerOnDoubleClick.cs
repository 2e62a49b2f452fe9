/*
 * Fires the inherited BaseTrigger when two clicks arrive within _doubleClickThreshold seconds.
 */
namespace UITools
{
    using Tools;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class TriggerOnDoubleClick : BaseTrigger, IPointerClickHandler
    {
        [SerializeField]
        private float _doubleClickThreshold = 0.5f;
        
        private float _lastClickTime;

        public void OnPointerClick(PointerEventData eventData)
        {
            // With a 0.5 threshold, clicks at 10.0 and 10.3 differ by 0.3, so the trigger fires.
            if (Time.time - _lastClickTime <= _doubleClickThreshold)
            {
                Trigger(null);
                // Resetting to 0 makes the next click start a new pair instead of pairing with
                // this one.
                _lastClickTime = 0f;
                return;
            }
            
            _lastClickTime = Time.time;
        }
    }
}
