/*
 * Fires the inherited BaseTrigger on every pointer click, passing null as the source.
 */
namespace UITools
{
    using Tools;
    using UnityEngine.EventSystems;

    public class TriggerOnClick : BaseTrigger, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            Trigger(null);
        }
    }
}
