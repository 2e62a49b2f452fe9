/*
 * Lets a scene object report an analytics event when triggered: each trigger sends the fixed event
 * name plus the configured key to whatever platform AnalyticsManager currently holds, and does
 * nothing when the key is empty.
 */
using UnityEngine;
using Tools;

namespace Analytics
{
    class AnalyticsEventLogger : MonoBehaviour, ITriggerable
    {
        private const string EventName = "AnalyticEvent";
        
        [SerializeField]
        private string _key;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            if (string.IsNullOrEmpty(_key))
            {
                return;
            }
            
            AnalyticsManager.CurrentPlatform.LogEvent(EventName, _key);
        }
    }
}
