/*
 * Gathers shared event names as constants, so callers pass the same strings to the platform's
 * LogEvent methods.
 */
using Tools;
using UnityEngine;


namespace Analytics
{
    public static class AnalyticsStandardEvents
    {
        public const string ButtonClick = "ButtonClick";
        public const string GameCompletion = "GameCompletion";
        
        public const string AskAccountDeletion = "AskAccountDeletion";
    }
}
